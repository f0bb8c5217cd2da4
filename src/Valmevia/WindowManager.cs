/*
 * Manages the UI. Initialize loads the UIRoot prefab, moves it far along x and keeps it across
 * scene loads. Windows are created on first open from prefabs under UI/Window/ named after their
 * WindowID, placed under the root and tracked in windList. A later open reuses the tracked
 * instance. Initialize must run before any window is created, and before the RootCanvas, UICamera
 * or EventSystem properties are read, because all of them use uiRoot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Valmevia
{
    /// <summary>
    /// 窗体管理类
    /// </summary>
    public class WindowManager : MonoSingleton<WindowManager>
    {
        const string kUIMount = "UIRoot";
        const string kWindowPath = "UI/Window/";
        /// <summary>
        /// This x offset places the UI root well away from the world content.
        /// </summary>
        readonly Vector3 uiVector3 = new Vector3(-20000f, 0f, 0f);

        private GameObject uiRoot;
        /// <summary>
        /// UI根节点
        /// </summary>
        public GameObject UIRoot
        {
            get { return uiRoot; }
        }
        private Canvas canvas;
        /// <summary>
        /// Canvas
        /// </summary>
        public Canvas RootCanvas
        {
            // The Canvas on the root is looked up on first access and then cached.
            get { return canvas = canvas ?? uiRoot.GetComponent<Canvas>(); }
        }
        private Camera uiCamera;
        /// <summary>
        /// UI摄像机
        /// </summary>
        public Camera UICamera
        {
            get { return uiCamera = uiCamera ?? uiRoot.GetComponentInChildren<Camera>(); }
        }
        private EventSystem eventSystem;
        /// <summary>
        /// 场景中的事件系统EventSystem
        /// </summary>
        public EventSystem EventSystem
        {
            // Expects a child named "EventSystem" directly under the UI root.
            get { return eventSystem = eventSystem ?? uiRoot.transform.Find("EventSystem").GetComponent<EventSystem>(); }
        }

        /// <summary>
        /// PopupWindow和HideWindow列表
        /// </summary>
        readonly List<Window> windList = new List<Window>();

        public override void Initialize()
        {
            if (uiRoot == null)
            {
                uiRoot = Instantiate(Singleton<ResourcesManager>.Instance.GetResource<GameObject>(kUIMount,
                    kWindowPath));
                uiRoot.name = kUIMount;
                uiRoot.transform.position = uiVector3;
                DontDestroyOnLoad(uiRoot);
            }
        }

        public override void Release()
        {
            for (int i = 0; i < windList.Count; i++)
            {
                // Every tracked window is closed with delete set before the root is destroyed and
                // the list is cleared.
                windList[i].Close(true);
            }

            if (uiRoot != null)
                DestroyImmediate(uiRoot);

            windList.Clear();

            base.Release();
        }

        /// <summary>
        /// 打开窗体，如果为空则创建窗体
        /// </summary>
        /// <param name="windowID"></param>
        public Window OpenWindow(WindowID windowID, params object[] args)
        {
            var win = GetWindow(windowID);
            if (win == null)
            {
                win = CreateWindow(windowID);
            }

            if (win != null)
            {
                // As the last sibling under the root, the window is drawn in front of the other
                // windows.
                win.transform.SetAsLastSibling(); //将Z轴设为最大，保证显示优先级最前
                win.Open(args);
            }

            return win;
        }

        //创建一个窗体
        private Window CreateWindow(WindowID windowID)
        {
            var go = Instantiate(Singleton<ResourcesManager>.Instance.GetResource<GameObject>(windowID.ToString(), kWindowPath));
            // With no UI root the new instance is destroyed again, and the caller gets null.
            if (uiRoot != null)
            {
                go.transform.SetParent(uiRoot.transform, false);
                go.name = windowID.ToString();
                var win = go.GetComponent<Window>();
                // The prefab must carry a Window component. Recording the id is what lets
                // GetWindow find this instance later.
                win.WindowId = windowID;
                windList.Add(win);
                return win;
            }

            Destroy(go);
            return null;
        }

        /// <summary>
        /// 获取窗体根据windowId
        /// </summary>
        /// <param name="windowId"></param>
        /// <returns></returns>
        public Window GetWindow(WindowID windowId)
        {
            // Returns the first window with the id, or null. OpenWindow reuses an existing window,
            // so each id normally has only one entry.
            return windList.Find(w => w.WindowId == windowId);
        }

        /// <summary>
        /// 请求关闭窗口
        /// </summary>
        /// <param name="windowID"></param>
        /// <param name="delete"></param>
        public void CloseWindow(WindowID windowID, bool delete = false)
        {
            var win = GetWindow(windowID);
            if (win != null)
            {
                if (delete)
                {
                    // Without delete the window stays in the list while closed, and the next
                    // OpenWindow reopens the same instance.
                    windList.Remove(win);
                }

                win.Close(delete);
            }
        }

        /// <summary>
        /// 关闭所有窗体
        /// </summary>
        public void CloseAllWindow()
        {
            for (int i = 0; i < windList.Count; i++)
            {
                var window = windList[i];
                // Null entries are skipped, and the whole list is cleared after the loop.
                if (window != null)
                {
                    window.Close(true);
                }
            }
            windList.Clear();
        }

        /// <summary>
        /// 关闭所有窗体，打开充值
        /// </summary>
        public void OpenRechargeWindow()
        {
            // Everything is closed and untracked first, so the recharge window is always created
            // anew.
            CloseAllWindow();
            OpenWindow(WindowID.RechargeWindow);
        }

        /// <summary>
        /// 窗口是否激活
        /// </summary>
        /// <param name="windowID"></param>
        /// <returns></returns>
        public bool IsWindowActive(WindowID windowID)
        {
            var wind = GetWindow(windowID);
            if (wind == null) return false;
            // activeSelf checks only the window's own flag. A window under an inactive parent
            // still counts as active.
            if (wind != null && wind.transform.gameObject.activeSelf) return true;

            return false;
        }

        /// <summary>
        /// 窗口是否激活
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public bool IsWindowActive(Window window)
        {
            // The window must not be null, because its transform is read directly.
            if (window.transform.gameObject.activeSelf) return true;
            return false;
        }
    }
}
