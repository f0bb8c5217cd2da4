/*
 * LevelManager switches Unity scenes and drives Scene objects through their enter, exit, progress
 * and completion hooks. ChangeScene picks the target, optionally going through a loading scene,
 * and starts the StartLoading coroutine. That coroutine waits for the current scene's exit fade,
 * loads asynchronously, then counts progress to 100 before calling OnLoadingComplete. Scene
 * subclasses register themselves as CurrentScene in Awake, so the hooks go to whichever Scene woke
 * last. fadeTime is shared by the enter fade, the exit fade and the wait before loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Valmevia
{
    public class LevelManager : MonoSingleton<LevelManager>
    {
        public string LoadingSceneName = "Loading";
        public string LogoSceneName = "Logo";

        private Scene m_CurrentScene;
        public Scene CurrentScene
        {
            get { return m_CurrentScene; }
            set { m_CurrentScene = value; }
        }

        public string CurrentSceneId
        {
            get
            {
                // Unity's bool conversion treats a missing or destroyed Scene as false, so the id
                // falls back to GsNone.
                if (m_CurrentScene)
                {
                    return m_CurrentScene.Id;
                }
                else
                {
                    return SceneId.GsNone.ToString();
                }
            }
        }
        /// <summary>
        /// While this is non-empty, ChangeScene ignores new requests; StartLoading clears it.
        /// </summary>
        public string m_NextSceneId = string.Empty;
        public string LoadingSceneId = string.Empty;

        public void OnLoadingProgress(int progress)
        {
            if (m_CurrentScene)
            {
                m_CurrentScene.OnLoadingProgress(progress);
            }
        }

        public void OnLoadingComplete()
        {
            if (m_CurrentScene)
            {
                m_CurrentScene.OnLoadingComplete();
            }
        }

        /// <summary>
        /// forceChange false skips a request for the scene that is already current. useLoadingScene
        /// loads the Loading scene instead and keeps the requested scene in LoadingSceneId.
        /// </summary>
        public void ChangeScene(string scene, bool forceChange = true, bool useLoadingScene = false)
        {
            //判断是否正在切换中
            if (m_NextSceneId.Length > 0)
            {
                return;
            }

            //判断是否是相同的场景
            if (!forceChange && CurrentSceneId == scene)
            {
                return;
            }

            //退出主界面场景(退出不设置进度了)
            if (CurrentSceneId.Length == 0)
            {
                // A current id of length 0 loads synchronously, with no fade and no progress
                // callbacks.
                SceneManager.LoadScene(scene);
                m_NextSceneId = string.Empty;
            }
            else
            {
                //更换场景ID
                if (useLoadingScene)
                {
                    m_NextSceneId = SceneId.Loading.ToString();
                    LoadingSceneId = scene;
                }
                else
                {
                    m_NextSceneId = scene;
                    LoadingSceneId = string.Empty;
                }

                // StartCoroutine runs StartLoading up to its first yield before this call returns.
                LoadScene(m_NextSceneId);
            }
        }

        public void LoadScene(string scene)
        {
            StartCoroutine(StartLoading(scene));
        }

        AsyncOperation op;
        public IEnumerator StartLoading(string scene)
        {
            // With no current scene there is no exit wait, and loading begins within this same
            // call.
            if (m_CurrentScene == null)
            {
                m_NextSceneId = string.Empty;
            }
            else if (m_CurrentScene.OnCanChangeScene())
            {
                //退场动画
                m_NextSceneId = string.Empty;
                m_CurrentScene.OnSceneExitStart();
                // Waits for the exit fade plus 0.2 s, which is 1.2 s with the default fadeTime of
                // 1.
                yield return new WaitForSeconds(Scene.fadeTime+0.2f);
            }
            else
            {
                //无动画
                m_NextSceneId = string.Empty;
                // A scene that refuses via OnCanChangeScene gets no exit fade, only a one-frame
                // wait.
                yield return new WaitForEndOfFrame();
            }

            //进度相关
            int displayProgress = 0;
            int toProgress = 0;

            //加载下一场景
            op = SceneManager.LoadSceneAsync(scene);
            // Polled once per frame until Unity reports the load as done.
            while (!op.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            //加载进度结束
            toProgress = 100;
            // Progress is simulated after loading finishes: one step per frame, so
            // OnLoadingProgress sees 1 to 100 over 100 frames before OnLoadingComplete fires.
            while (displayProgress < toProgress)
            {
                displayProgress++;
                OnLoadingProgress(displayProgress);

                yield return new WaitForEndOfFrame();
            }

            OnLoadingComplete();
        }

        public void NextSceneStart()
        {
            if (op != null)
            {
                // Acts only on the most recent load operation and does nothing before any
                // LoadScene has run.
                op.allowSceneActivation = true;
            }
        }
    }

    public abstract class Scene : MonoBehaviour
    {
        private GameObject canvas;
        [SerializeField] protected string m_Id;
        public string Id
        {
            get { return m_Id; }
        }

        public static float fadeTime = 1f;
        /// <summary>
        /// Runs init, then starts the enter fade, then registers as CurrentScene. A subclass that
        /// declares its own Awake replaces this one unless it calls base.Awake.
        /// </summary>
        protected void Awake()
        {
            OnSceneInit();
            OnSceneEnter();

            MonoSingleton<LevelManager>.Instance.CurrentScene = this;
        }

        protected virtual void OnSceneInit()
        {

        }

        /// <summary>
        /// Fades a black panel from opaque to transparent over fadeTime, after which
        /// OnSceneEnterFinish removes it.
        /// </summary>
        protected virtual void OnSceneEnter()
        {
            //进场动画
            MonoSingleton<UIManager>.Instance.CreateFadePanel(MonoSingleton<WindowManager>.Instance.UIRoot, 
                new Color(0f, 0f, 0f, 1f), 0f, fadeTime, new System.Action(this.OnSceneEnterFinish), false);
        }

        protected virtual void OnSceneEnterFinish()
        {
            MonoSingleton<UIManager>.Instance.RemoveFadePanel();
        }

        /// <summary>
        /// Fades a transparent black panel to opaque over fadeTime and calls OnSceneExit at the
        /// end. StartLoading waits slightly longer than this before it loads.
        /// </summary>
        public virtual void OnSceneExitStart()
        {
            //退场动画
            MonoSingleton<UIManager>.Instance.CreateFadePanel(MonoSingleton<WindowManager>.Instance.UIRoot, 
                new Color(0f, 0f, 0f, 0f), 1f, fadeTime, new System.Action(this.OnSceneExit), false);

        }

        protected virtual void OnSceneExit()
        {
            
        }

        public virtual void OnLoadingProgress(int progress)
        {
        }

        public virtual void OnLoadingComplete()
        {

        }

        public virtual void ResetScene()
        {

        }

        /// <summary>
        /// Returning false makes StartLoading skip the exit fade.
        /// </summary>
        public virtual bool OnCanChangeScene()
        {
            return true;
        }
    }
}
