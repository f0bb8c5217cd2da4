using UnityEngine;

public class RandomBackground : MonoBehaviour
{
    /// <summary>
    /// 背景图总数
    /// </summary>
    private int backgroundCount;

    /// <summary>
    /// Index of the selected background image among the backgroundCount images.
    /// </summary>
    private int selected;
    // Use this for initialization
    void Start()
    {

      
    }

    // Update is called once per frame
    void Update()
    {

    }
}
