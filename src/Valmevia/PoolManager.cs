/*
 * Keeps named SpawnPools, each one a child GameObject of the manager that holds named GameObjects.
 * GetPool creates a pool on first request and returns the cached one afterwards. Release(name)
 * empties one pool but keeps it, while Release() empties and drops them all.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public class PoolManager : MonoSingleton<PoolManager>
    {
        private readonly Dictionary<string, SpawnPool> cachePool = new Dictionary<string, SpawnPool>();

        private SpawnPool CreatePool(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(transform);
            return go.AddComponent<SpawnPool>();
        }

        /// <summary>
        /// The first call with a name creates the child object; later calls with that name return
        /// the same pool.
        /// </summary>
        public SpawnPool GetPool(string name)
        {
            SpawnPool pool;
            if (!cachePool.TryGetValue(name, out pool))
            {
                pool = CreatePool(name);
                cachePool.Add(name, pool);
            }
            return pool;
        }

        public void Release(string name)
        {
            SpawnPool pool;
            if (cachePool.TryGetValue(name, out pool))
            {
                pool.Release();
            }
        }

        public override void Release()
        {
            foreach (var child in cachePool.Values)
            {
                child.Release();
                // Destroy is given the SpawnPool component, so the component is removed while its
                // child GameObject stays under the manager.
                Destroy(child);
            }
            cachePool.Clear();

            base.Release();
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public readonly Dictionary<string, GameObject> pools = new Dictionary<string, GameObject>();

        public void AddGo(string name, GameObject go)
        {
            // A duplicate name is logged and ignored, and the first object stays.
            if (pools.ContainsKey(name))
            {
                Debug.Log("缓存已存在");
                return;
            }
            pools.Add(name, go);
        }

        /// <summary>
        /// The object is destroyed after time seconds and its entry leaves pools at once, so the
        /// name can take a new object.
        /// </summary>
        public void ReleaseGo(string name, float time = 0f)
        {
            GameObject go;
            if (pools.TryGetValue(name, out go))
            {
                Destroy(go, time);
                pools.Remove(name);
                return;
            }
        }

        public void Release()
        {
            foreach (var poolItem in pools.Values)
            {
                // Objects are destroyed immediately, not at the end of the frame, before the
                // dictionary is cleared.
                DestroyImmediate(poolItem);
            }
            pools.Clear();
        }
    }
}
