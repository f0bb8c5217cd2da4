/*
 * Keeps every live Entity in one static dictionary keyed by EntityID. Initialize releases all
 * views, clears the table and registers a fresh CharacterPlayer under ID 1. Monsters are added by
 * the ID passed to CreateMonster, and an existing entry with that ID is torn down first. Because
 * the table is static, its contents outlive any single manager instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Cloud;
using DG.Tweening;

namespace Valmevia
{
public class EntityManager : MonoSingleton<EntityManager>
{
    #region 变量

    /// <summary>
    /// 怪物全局ID
    /// </summary>
    public static int monsterID = 10000;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, which is why Initialize clears the table before
    /// adding the player and CreateMonster deletes an existing ID first.
    /// </summary>
    private static readonly Dictionary<int, Entity> entities = new Dictionary<int, Entity>();

    public const int kMainEntityID = 1;

    #endregion

    #region 方法

    public override void Initialize()
    {
        RemoveAll();
        CreateCharacterPlayer();
    }

    /// <summary>
    /// Clears entries without calling ReleaseView, so any models already in the scene are left in
    /// place.
    /// </summary>
    public override void Release()
    {
        entities.Clear();
    }

    public List<Entity> GetAllEntitie()
    {
        List<Entity> list = new List<Entity>();
        foreach (var temp in entities)
        {
            list.Add(temp.Value);
        }
        return list;
    }

    public Entity FindEntity(int mID)
    {
        Entity result;
        if (entities.TryGetValue(mID, out result))
        {
            return result;
        }
        return null;
    }

    #region 创建实体

    /// <summary>
    /// 创建主角
    /// </summary>
    public void CreateCharacterPlayer()
    {
        Entity entity = new CharacterPlayer(); // 主角               
        entity.EntityID = kMainEntityID;
        AddEntity(entity);
    }

    /// <summary>
    /// 创建怪物
    /// </summary>
    /// <param name="monsterID"></param>
    public void CreateMonster(int monsterID)
    {
        Entity entity = new Monster();
        entity.EntityID = monsterID;
        if (FindEntity(entity.EntityID) != null)
        {
            DeleteMonster(entity.EntityID);
        }
        AddEntity(entity);
    }
    #endregion
    #region 操作实体

    private void AddEntity(Entity entity)
    {
        if (entity != null)
        {
            entities.Add(entity.EntityID, entity);
        }
    }
    public void RemoveAll()
    {
        foreach (var temp in entities.Values)
        {
            temp.ReleaseView();
        }
        entities.Clear();
    }

    /// <summary>
    /// Releases views but keeps every entry, so the entities can build their views again later.
    /// </summary>
    public void RemoveAllView()
    {
        foreach (var temp in entities.Values)
        {
            temp.ReleaseView();
        }
    }

    /// <summary>
    /// Releases the view when the ID is found; removing an absent key is a no-op, so unknown IDs
    /// are ignored.
    /// </summary>
    public void DeleteMonster(int monsterID)
    {
        Entity entity;
        if (entities.TryGetValue(monsterID, out entity))
        {
            entity.ReleaseView();
        }
        entity = null;
        entities.Remove(monsterID);
    }
    #endregion

    #endregion
}
}
