/*
 * Base of UI windows. Awake runs OnResLoad then OnAwake, Update forwards to OnUpdate, and Open and
 * Close toggle the GameObject together with the Active flag.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace Valmevia
{
    public abstract class Window : MonoBehaviour
    {
        public bool Active { get; private set; }
        private WindowID windowId;
        public WindowID WindowId
        {
            get
            {
                return windowId;
            }
            set
            {
                windowId = value;
            }
        }

        private void Awake()
        {
            OnResLoad();
            OnAwake();
        }

        protected virtual void OnResLoad()
        {
          
        }
        protected virtual void OnAwake()
        {

        }

        /// <summary>
        /// args are ignored here; subclasses can read them by overriding.
        /// </summary>
        public virtual void Open(params object[] args)
        {
            this.gameObject.SetActive(true);
            Active = true;
        }

        protected virtual void Close()
        {
            if (this.gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
            Active = false;
        }

        public virtual void Close(bool delete)
        {
            // Deactivation and clearing Active come first; with delete, the object is then
            // destroyed at once rather than at frame end.
            Close();
            if (delete)
            {
                DestroyImmediate(this.gameObject);
            }
        }

        private void Update()
        {
            OnUpdate();
        }

        public virtual void OnUpdate()
        {

        }
    }
}
