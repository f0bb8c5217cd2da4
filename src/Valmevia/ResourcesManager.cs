/*
 * Singleton front to Unity Resources. Initialize creates the persistent data folder, LoadText
 * reads config text from Resources/Config on demand, and GetResource caches other assets by name
 * in a static dictionary. Entries stay in that dictionary until UnloadResource drops one or
 * Release unloads them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public class ResourcesManager : Singleton<ResourcesManager>
    {
        /// <summary>
        /// Static, so every instance shares the cache. It is keyed by name alone, so two paths with
        /// the same name share one entry.
        /// </summary>
        private static readonly Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();

        public ResourcesManager()
        {
        }

        public bool Initialize()
        {
            ResourcesProperties.CreatePersistentPath();
            return true;
        }

        /// <summary>
        /// 同步加载(注意：不支持带有扩展名的文件以及Resource目录下带多个.的file)
        /// </summary>
        public string LoadText(string fileName)
        {
            TextAsset textAsset = Resources.Load<TextAsset>("Config/" + fileName);
            if (textAsset == null)
            {
                Debug.Log("文件不存在");
                return string.Empty;
            }
            string text = textAsset.text;
            // The string is taken before UnloadAsset frees the TextAsset, so the returned text
            // stays valid.
            Resources.UnloadAsset(textAsset);
            return text;
        }

        /// <summary>
        /// Loads Resources/path+name once and keeps it in the cache under its name; callers
        /// instantiate the returned asset themselves.
        /// </summary>
        public T GetResource<T>(string name, string path) where T : UnityEngine.Object
        {
            UnityEngine.Object asset;
            // The == null test uses Unity's object comparison, so a destroyed asset is reloaded. A
            // failed load caches null and is retried on the next call.
            if (!cache.TryGetValue(name, out asset) || asset == null)
            {
                asset = Resources.Load<T>(path + name);
                cache[name] = asset;
            }
            return asset as T;
        }

        /// <summary>
        /// Only forgets the cache entry; the asset itself is not unloaded.
        /// </summary>
        public void UnloadResource(string name)
        {
            if (cache.ContainsKey(name))
            {
                cache.Remove(name);
            }
        }

        public void Release()
        {
            foreach (var item in cache.Values)
            {
                if (item != null)
                    Resources.UnloadAsset(item);
            }
            cache.Clear();
        }
    }
}
