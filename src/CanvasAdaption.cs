/*
 * Picks the attached CanvasScaler's match value from the screen aspect ratio, once in Start and
 * again every frame in Update, so resolution changes are followed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CanvasAdaption : MonoBehaviour
{
        // Start is called before the first frame update
        void Start()
    {
        // Example: 2340x1080 gives about 2.17, above 1334/750 (about 1.78), so the canvas matches
        // height (1); 1024x768 gives 1.33 and matches width (0).
        if ((float)Screen.width / (float)Screen.height > 1334f / 750f)
        {
            this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
        else
        {
            this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
        }
        // UI 屏幕适配，调整CanvasScaler中的Match的数值为1或者0 
    }

    void Update()
    {
        if ((float)Screen.width / (float)Screen.height > 1334f / 750f)
        {
            this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
        }
        else
        {
            // Only Update has this exception: in the scene named Start, a narrower screen still
            // matches height.
            if (SceneManager.GetActiveScene().name == "Start")
            {
                this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            }
            else
            {
                this.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            }
        }
    }
}
