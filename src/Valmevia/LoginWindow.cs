/*
 * Runs a login screen with a single button. Clicking it hides the button and asks LevelManager to
 * load the Main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Valmevia
{
    public class LoginWindow : Window
    {
        [SerializeField]
        private Button btnButton;

        public override void Open(object[] args)
        {
            base.Open();
        }
        protected override void Close()
        {
            base.Close();
        }
        protected override void OnAwake()
        {
            btnButton = transform.Find("Button").GetComponent<Button>();
            if (btnButton != null)
            {
                btnButton.gameObject.SetActive(true);
                // The click handler is attached only when the Button is found, so a missing Button
                // leaves the window inert.
                EventTriggerListener.Get(btnButton.gameObject).onClick = OnClick;
            }
        }
        public void OnClick(GameObject go) {
            // Hiding the button first prevents a second click from starting another scene change.
            btnButton.gameObject.SetActive(false);
            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Main.ToString(), true, false);
        }
    }
}
