/*
 * Base class for combat skills. Each skill holds its caster and exposes Buff, Damage, Debuff and
 * Restore hooks, plus shared fields for computed damage and heal, saved attack values and the
 * fight window. Damage here only locates the FightWindow, so subclasses call base.Damage before
 * showing numbers. Config lookups use skillName with the key strings damage, effect, minValue and
 * maxValue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public class Skill
    {
        protected FightWindow tempFightWindow;
        protected GameObject skillEffect;
        /// <summary>
        /// Maps each skillEnum value to its name, with key 0 mapped to null.
        /// </summary>
        public static Dictionary<int, string> getSkillName = new Dictionary<int, string>
        {
            {0,null},
            {(int)skillEnum.Fire, skillEnum.Fire.ToString()},
            {(int)skillEnum.Thunder, skillEnum.Thunder.ToString()},
            {(int)skillEnum.Ice, skillEnum.Ice.ToString()},
            {(int)skillEnum.Heal, skillEnum.Heal.ToString()},
            {(int)skillEnum.Absorb, skillEnum.Absorb.ToString()},
            {(int)skillEnum.Defend, skillEnum.Defend.ToString()},
            {(int)skillEnum.Boost, skillEnum.Boost.ToString()},
            {(int)skillEnum.Cyclone, skillEnum.Cyclone.ToString()},
            {(int)skillEnum.Luck, skillEnum.Luck.ToString()},
            {(int)skillEnum.Reflect, skillEnum.Reflect.ToString()},
            {(int)skillEnum.Shield, skillEnum.Shield.ToString()}
        };

        public int damage;
        public int heal;
        /// <summary>
        /// The side index passed to showDamage, set by updateObjNum.
        /// </summary>
        protected int objNum;
        protected Character caster;
        protected string skillName;

        private static bool hasInit = false;

        protected int initCasterAtk;
        protected int initEnemyAtk;
        protected int initHp;

        protected string damageStr = "damage";
        protected string effectStr = "effect";
        protected string minValueStr = "minValue";
        protected string maxValueStr = "maxValue";

        public Skill(Character c)
        {
            caster = c;
            // Holds the caster's attack at construction time; subclasses such as Boost overwrite
            // it with the value at cast time.
            initCasterAtk = caster.Attribute.Atk;
        }

        public virtual void Damage(Character e)
        {
            // The window is looked up by object name on each call. If it is absent,
            // tempFightWindow keeps its previous value, which is null on first use.
            if (GameObject.Find("FightWindow") != null)
            {
                tempFightWindow = GameObject.Find("FightWindow").GetComponent<FightWindow>();
            }
        }

        public virtual void Buff()
        {

        }

        public virtual void Debuff(Character e)
        {

        }

        public virtual void addState(Character e)
        {

        }

        public virtual void removeState(Character e)
        {
            
        }

        protected void updateObjNum(Character o)
        {
            // This is an exact type match: a Monster gives 0, and every other Character, including
            // any subclass of Monster, gives 1.
            if (o.GetType() == typeof(Monster))
            {
                objNum = 0;
            }
            else
            {
                objNum = 1;
            }
        }

        public virtual void Restore(Character e)
        {

        }
    }
}
