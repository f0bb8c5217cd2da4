/*
 * Opens the login window when the scene begins, and closes it before the base exit runs.
 */
using UnityEngine;

namespace Valmevia
{
    public class LoginScene : Scene
    {
        protected override void OnSceneInit()
        {
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.LoginWindow);
        }

        protected override void OnSceneExit()
        {
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.LoginWindow);
            base.OnSceneExit();
        }
    }
}
