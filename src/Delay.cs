using UnityEngine;

/// <summary>
/// 延时激活
/// </summary>
public class Delay : MonoBehaviour
{
    //延时时间
    public float delayTime = 1.0f;

    // Use this for initialization
    void Start()
    {
       gameObject.SetActiveRecursively(false);
       // The string must match DelayFunc's name, so renaming the method silently stops
       // reactivation.
       Invoke("DelayFunc", delayTime);
    }

    private void DelayFunc()
    {
        gameObject.SetActiveRecursively(true);
    }
}
