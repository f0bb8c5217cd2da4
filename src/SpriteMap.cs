/*
 * Holds a serialized list of sprites, usually on a prefab, and looks them up by name, returning
 * null when none matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class SpriteMap : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> spriteList = new List<Sprite>();

    public int Count()
    {
        return spriteList.Count;
    }

    public Sprite GetSprite(String spriteName)
    {
        return spriteList.Find((sprite) =>
        {
            return sprite.name == spriteName;
        });
    }

    /// <summary>
    /// Adding a sprite already in the list logs a message and leaves the list unchanged.
    /// </summary>
    public void AddSprite(Sprite sprite)
    {
        if (spriteList.Contains(sprite))
        {
            Debug.Log("图片名称不能相同");
            return;
        }

        spriteList.Add(sprite);
    }

    public void Release()
    {
        Destroy(gameObject);
    }

    public void ClearSprite()
    {
        spriteList.Clear();
    }

}
