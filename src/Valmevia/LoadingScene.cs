/*
 * Opens the loading window after unloading unused assets and forcing a garbage collection. The
 * change flag makes the first call to OnSceneEnterFinish or OnLoadingComplete skip the fade. Every
 * later call makes a fade panel on the UI root with OnSceneExit as its callback, and OnSceneExit
 * closes the loading window. The progress hook and the exit-start hook are overridden with empty
 * bodies.
 */
using UnityEngine;

namespace Valmevia
{
    public class LoadingScene : Scene
    {
        /// <summary>
        /// Both fade methods share this flag; whichever runs first only sets it. For example, if
        /// enter-finish runs first, the later load-complete call fades.
        /// </summary>
        bool change = false;        //  第一次切换场景不需要淡入淡出

        protected override void OnSceneInit()
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.LoadingWindow);
        }

        protected override void OnSceneEnterFinish()
        {
            Debuger.Log("LoadingScene OnSceneEnterFinish");

            //  确保从登陆界面跳转到主界面，显示loading过渡界面
            MonoSingleton<LevelManager>.Instance.ChangeScene(MonoSingleton<LevelManager>.Instance.LoadingSceneId);

            if (!change)
            {
                change = true;
            }
            else
            {
                MonoSingleton<UIManager>.Instance.CreateFadePanel(MonoSingleton<WindowManager>.Instance.UIRoot, new Color(0f, 0f, 0f, 0f), 1f, Scene.fadeTime, new System.Action(OnSceneExit));
            }

            base.OnSceneEnterFinish();
        }

        public override void OnLoadingComplete()
        {
            if (!change)
            {
                change = true;
            }
            else
            {
                MonoSingleton<UIManager>.Instance.CreateFadePanel(MonoSingleton<WindowManager>.Instance.UIRoot, new Color(0, 0, 0, 0), 1f, Scene.fadeTime, new System.Action(OnSceneExit));
            }
        }

        public override void OnSceneExitStart() { }

        public override void OnLoadingProgress(int progress) { }

        protected override void OnSceneExit()
        {
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.LoadingWindow);
            base.OnSceneExit();
        }
    }

}
