/*
 * Shows a click effect wherever the left mouse button is pressed. Start loads the effect prefab
 * and finds UIRoot and its child camera, and Update uses them to place each new copy.
 */
using UnityEngine;

public class ClickEffect : MonoBehaviour
{

    GameObject effect;

    // 特效播在哪个位置
    Vector3 position;

    GameObject currEffect;

    GameObject uiRoot;

    Camera uiCamera;

    float pressTime;

    // Use this for initialization
    void Start ()
    {
        // 初始化特效
        effect = Resources.Load("Art/Effect/skill/dianji") as GameObject;

        uiRoot = GameObject.Find("UIRoot");
        uiCamera = uiRoot.transform.Find("Camera").GetComponent<Camera>();
        pressTime = 0f;
    }

    // Update is called once per frame
    void Update ()
    {
        //  拾取到鼠标交互，播放点击特效
        if (Input.GetMouseButtonDown(0))
		{
            currEffect = Instantiate(effect, uiRoot.transform);
            position = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            // Whatever depth ScreenToWorldPoint returns, every copy sits on the plane z = -1.
            position.z = -1f;
            currEffect.transform.position = position;
            // Each copy is destroyed after one second, so quick clicks can show several at once.
            Destroy(currEffect, 1f);
        }
               
    }


}
