/*
 * Makes the effect stay visible: OnAwake reactivates the object that the base Awake has just
 * hidden.
 */
namespace Valmevia
{
    public class FrameEffect : AnimatEffect
    {
        protected override void OnAwake()
        {
            gameObject.SetActive(true);
        }
    }
}
