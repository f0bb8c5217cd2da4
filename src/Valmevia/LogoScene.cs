/*
 * Opens the logo window when the scene begins, and closes it before the base exit runs.
 */
using UnityEngine;

namespace Valmevia
{
    public class LogoScene : Scene
    {
        protected override void OnSceneInit()
        {
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.LogoWindow);
        }

        protected override void OnSceneExit()
        {
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.LogoWindow);
            base.OnSceneExit();
        }
    }
}
