/*
 * Creates one instance of T for each closed generic type on the first read of Instance, using
 * Activator.CreateInstance, and returns that same object on later reads. HasInstance reports
 * whether this has happened without creating the instance.
 */
using System;

namespace Valmevia
{
    public abstract class Singleton<T> where T : class, new()
    {
        private static T instance;
        protected Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                T obj = instance;
                if (obj == null)
                {
                    obj = Activator.CreateInstance<T>();
                    instance = obj;
                }
                return obj;
            }
        }

        public static bool HasInstance
        {
            get
            {
                return instance != null;
            }
        }
    }
}
