/*
 * Lazily creates one root GameObject, named by MountNodeName and marked DontDestroyOnLoad, and
 * shares it through a static field as the parent for all singletons. Unity's == null also matches
 * a destroyed object, so the root is recreated if it has been destroyed.
 */
using UnityEngine;

namespace Valmevia
{
    internal static class MonoSingletonInternal
    {
        public static Transform mountParentTrans = null;
        public static Transform DontDestroyOnLoadParent
        {
            get
            {
                if (mountParentTrans == null)
                {
                    GameObject tmpRootObj = new GameObject(MountNodeName);
                    mountParentTrans = tmpRootObj.transform;
                    // MonoSingletonInternal.DontDestroyOnLoadParent 是静态访问的。
                    // 所以，所有继承MonoSingleton的类，所有生成的Singleton都会挂在这里。
                    Object.DontDestroyOnLoad(tmpRootObj);
                }

                return mountParentTrans;
            }
        }

        public const string MountNodeName = "MonoSingleton";
    }
}
