/*
 * Base class for a sub-page inside a window. Open runs OnInit once on the first call, activates
 * the object, marks the page Active and passes the arguments to OnOpen on every call. Close runs
 * OnClose only while the page is Active and then deactivates the object. Calling Close again does
 * not repeat OnClose.
 */
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// 窗口页面基类:窗口内子UI界面区分
    /// </summary>
    abstract class WindowPage : MonoBehaviour
    {
        /// <summary>
        /// 当前是否开启
        /// </summary>
        public bool Active { get; private set; }
        /// <summary>
        /// 是否初始过
        /// </summary>
        protected bool inited;

        /// <summary>
        /// 开启时调用
        /// </summary>
        public void Open(params object[] args)
        {
            if (!inited)
            {
                inited = true;
                OnInit();
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Active is set before OnOpen runs, so the handler already sees the page as open.
            Active = true;
            OnOpen(args);
        }

        /// <summary>
        /// 关闭调用
        /// </summary>
        public void Close()
        {
            if (Active)
            {
                OnClose();
                // Active is cleared after OnClose, so the handler still sees the page as open.
                Active = false;
            }

            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 初始化时调用一次
        /// </summary>
        protected abstract void OnInit();
        /// <summary>
        /// 开启时调用
        /// </summary>
        protected abstract void OnOpen(params object[] args);
        /// <summary>
        /// 关闭时调用
        /// </summary>
        protected abstract void OnClose();
    }
}
