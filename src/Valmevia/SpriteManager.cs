/*
 * Caches one SpriteMap per SpriteType and loads each lazily. GetSprite uses the type's name as the
 * key. On a miss, LoadSprites instantiates the prefab of that name from UI/Res/ under the manager
 * and registers its SpriteMap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

namespace Valmevia
{
    public class SpriteManager : MonoSingleton<SpriteManager>
    {
        private readonly Dictionary<String, SpriteMap> sprites = new Dictionary<String, SpriteMap>();

        private void LoadSprites(String type)
        {
            SpriteMap spriteMap;
            GameObject spriteObject = ResourcesManager.Instance.GetResource<GameObject>(type, "UI/Res/");
            // A missing prefab is logged and not cached, so GetSprite returns null and tries to
            // load it again on the next call.
            if (spriteObject == null)
            {
                Debuger.Log("资源不存在:" + type);
                return;
            }
            spriteObject = GameObject.Instantiate(spriteObject);
            spriteMap = spriteObject.GetComponent<SpriteMap>();
            spriteObject.transform.SetParent(transform);
            spriteObject.name = type;
            // Add throws on a duplicate key; GetSprite only calls LoadSprites when the key is
            // absent.
            sprites.Add(type, spriteMap);
        }

        public void UnLoad(String name)
        {
            SpriteMap sprite;
            if (sprites.TryGetValue(name, out sprite))
            {
                sprite.Release();
                sprites.Remove(name);
            }
        }

        public Sprite GetSprite(SpriteType type, String name)
        {
            SpriteMap spriteMap = null;
            String typeName = type.ToString();
            if (!sprites.TryGetValue(typeName, out spriteMap))
            {
                LoadSprites(typeName);
            }
            if (sprites.TryGetValue(typeName, out spriteMap))
            {
                return spriteMap.GetSprite(name);
            }
            return null;
        }
        private void Clear()
        {
            foreach (SpriteMap spriteMap in this.sprites.Values)
            {
                spriteMap.Release();
            }
            sprites.Clear();
        }

        /// <summary>
        /// Destroys each loaded map's object before the base singleton release.
        /// </summary>
        public override void Release()
        {
            Clear();
            base.Release();
        }
    }
}
