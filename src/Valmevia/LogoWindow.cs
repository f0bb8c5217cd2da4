/*
 * Fades the logo in over two seconds, then loads the Main scene when the tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Valmevia
{
    public class LogoWindow : Window
    {
        Image logoImage;
        protected override void OnAwake()
        {
            logoImage = transform.Find("Logo").GetComponent<Image>();
            // Alpha starts at 0, so the DOFade to 1 is visible.
            logoImage.color = new Color(255, 255, 255, 0);
            // Auto-kill removes the tween once it completes.
            DG.Tweening.TweenSettingsExtensions.SetAutoKill(logoImage.DOFade(1, 2).OnComplete(FadeEnd), true);
        }

        private void FadeEnd() {
            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Main.ToString(), true, false);
        }
    }
}
