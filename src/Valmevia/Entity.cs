/*
 * Base for every scene actor: it holds the root GameObject that subclasses create in CreateView,
 * an ID used as the EntityManager key, a level starting at 1 and a stored position. EntityPos
 * reads and writes the root's world position and falls back to Vector3.zero while no root exists,
 * whereas EntityTransform dereferences the root directly.
 */
using UnityEngine;

namespace Valmevia
{
public abstract class Entity
{
    #region  变量
    /// <summary>
    /// 当前实体根物体
    /// </summary>
    protected GameObject entityRoot;
    /// <summary>
    /// 实体ID
    /// </summary>
    protected int entityID;

    protected int level = 1;

    /// <summary>
    /// 默认怪物位置
    /// </summary>
    protected Vector3 pos = Vector3.zero;

    #endregion

    #region 属性
    /// <summary>
    /// Valid only after a subclass's CreateView has assigned entityRoot; before that the access
    /// throws.
    /// </summary>
    public Transform EntityTransform
    {
        get
        {
            return entityRoot.transform;
        }
    }

    /// <summary>
    /// 实体ID
    /// </summary>
    public int EntityID
    {
        get { return entityID; }
        set
        {
            entityID = value;
        }
    }

    /// <summary>
    /// 实体名字
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 实体游戏等级
    /// </summary>
    public int Level
    {
        get { return level; }
        set
        {
            level = value;
        }
    }

    /// <summary>
    /// 位置
    /// </summary>
    public Vector3 Pos
    {
        // Stored value only; it does not move the root. EntityPos moves it.
        get { return pos; }
        set { pos = value; }
    }

    /// <summary>
    /// 实体位置
    /// </summary>
    public Vector3 EntityPos
    {
        get
        {
            if (entityRoot != null)
            {
                return entityRoot.transform.position;
            }
            return Vector3.zero;
        }

        set
        {
            if (entityRoot != null)
            {
                entityRoot.transform.position = value;
            }
        }
    } 

    #endregion

    #region 方法
    public Entity()
    {
    }

    public Entity(Vector3 pos)
    {
        this.pos = pos;
    }
    /// <summary>
    /// Both view hooks are empty here, so subclasses decide what is built and destroyed.
    /// </summary>
    public virtual void CreateView()
    {
    }
    public virtual void ReleaseView()
    {

    } 
    #endregion
}
}
