/*
 * Opens the game-over window when the scene begins, and on exit closes it with the false flag
 * before the base exit runs.
 */
using UnityEngine;

namespace Valmevia
{
    public class GameOverScene : Scene
    {
        protected override void OnSceneInit()
        {
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.GameOverWindow);
        }

        protected override void OnSceneExit()
        {
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.GameOverWindow, false);
            base.OnSceneExit();
        }
    }
}
