using UnityEngine;
namespace Valmevia
{
    /// <summary>
    /// 框架入口
    /// </summary>
    public abstract class GameFrame : MonoBehaviour
    {
        /// <summary>
        /// 是否正在运行 
        /// </summary>
        protected bool start;

        /// <summary>
        /// Static reference to the first awakened entry point; a later one (the same scene loaded
        /// again) destroys its own object.
        /// </summary>
        public static GameFrame game = null;

        /// <summary>
        /// 是否启动调试日志
        /// </summary>
        public bool enableLog = false;

        public bool GameStart
        {
            get
            {
                return start;
            }
        }

        void Awake()
        {
            if (game != null && game != this)
            {
                DestroyImmediate(gameObject);
                return;
            }
            GameFrame.game = this;
            // Keeps the entry point alive across scene loads.
            DontDestroyOnLoad(this);

            // The start flag makes StartGame run only once per instance.
            if (!start)
            {
                start = true;
                // Set before StartGame so logging during subclass startup already follows
                // enableLog.
                Debuger.EnableLog = this.enableLog;
                StartGame();
            }
        }

        /// <summary>
        /// 启动游戏，子类实现
        /// </summary>
        public virtual void StartGame()
        {

        }

        /// <summary>
        /// 退出游戏，可以重写。比如用于发送统计信息
        /// </summary>
        public virtual void ExitGame()
        {
            DestroyImmediate(this);
        }

    }
}
