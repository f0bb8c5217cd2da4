using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// MonoBehaviour 单例基类。Instance finds the live instance or creates one on demand under
    /// MonoSingletonInternal.DontDestroyOnLoadParent; GetSingleton also runs Initialize, once per
    /// instance. Awake registers the instance before anything else runs on it.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T instance;
        private bool initialized;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    Transform parent = MonoSingletonInternal.DontDestroyOnLoadParent;
                    instance = parent.GetComponentInChildren<T>();
                    if (instance == null)
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        go.transform.SetParent(parent);
                        instance = go.AddComponent<T>();
                    }
                }
                return instance;
            }
        }

        public static T GetSingleton()
        {
            T singleton = Instance;
            if (!singleton.initialized)
            {
                singleton.initialized = true;
                singleton.Initialize();
            }
            return singleton;
        }

        private void Awake()
        {
            instance = (T)this;
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Drops the registration and destroys the singleton's object; the next Instance creates a
        /// new one.
        /// </summary>
        public virtual void Release()
        {
            if (instance == this)
                instance = null;
            Destroy(gameObject);
        }
    }
}
