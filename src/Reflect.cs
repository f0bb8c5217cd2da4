/*
 * Reflect lets a player or monster return a share of the damage it takes to its attacker. Buff
 * subscribes ReflectDamage to an event named after the caster's type plus "Reflect", ReflectDamage
 * applies the returned damage, and Restore unsubscribes. The three flags are static, so every
 * Reflect instance shares them.
 */
using UnityEngine;
using Valmevia;

public class Reflect : Skill
{
    /// <summary>
    /// This guard is shared by all instances and is false only while a ReflectDamage call is
    /// running, so any nested call made during it returns at once.
    /// </summary>
    static bool reflect = false;

    static bool playerUseReflect;
    static bool monsterUseReflect;

    public Reflect(Character Caster) : base(Caster)
    {
        reflect = true;
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {
        // Type names are compared as strings, so only the exact Monster and CharacterPlayer types
        // match; subclasses do not.
        if(caster.GetType().Name == "Monster")
        {
            monsterUseReflect = true;
        }
        if (caster.GetType().Name == "CharacterPlayer")
        {
            playerUseReflect = true;
        }

        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_fanshang", false);
        if (playerUseReflect && caster.GetType().Name == "CharacterPlayer")
        {
            skillEffect = caster.PlayDiceEffect("fanshang");
            // The event name is the caster's type name plus the suffix, for example
            // "CharacterPlayerReflect".
            EventDispatcher.AddObserver<string>(this, caster.GetType().Name + SkillEvents.Reflect, ReflectDamage, null);           
        }

        if (monsterUseReflect && caster.GetType().Name == "Monster")
        {
            skillEffect = caster.PlayDiceEffect("fanshang");
            EventDispatcher.AddObserver<string>(this, caster.GetType().Name + SkillEvents.Reflect, ReflectDamage, null);           
        }
    }

    public override void Damage(Character e)
    {
        base.Damage(e);
        
    }

    public bool ReflectDamage(params object[] args)
    {
        Debug.Log("receive ReflectDamage");
        if (!reflect)
        {
            return false;
        }
        reflect = false;
        // args[0] is the reflecting side's type name, args[1] the damage taken as an int, and
        // args[2] the attacker. For example, 40 damage with a config value of 0.5 returns 20.
        int reDamage = (int)((int)args[1] * SkillConfig.getValue(skillName, damageStr));
        Character initiativeEnity = new Character(); 

        // args[2] must be of the side opposite to args[0], or the cast throws an
        // InvalidCastException.
        if((string)args[0] == "Monster")
        {
            initiativeEnity = (CharacterPlayer)args[2];
        }
        if((string)args[0] == "CharacterPlayer")
        {
            initiativeEnity = (Monster)args[2];
        } 

        if(initiativeEnity != null)
        {
            Debug.Log("do reflect");
            // Reflected damage bypasses the attacker's shield and is clamped at 0.
            initiativeEnity.CurrHP -= reDamage;
            if (initiativeEnity.CurrHP < 0)
            {
                initiativeEnity.CurrHP = 0;
            }

            updateObjNum(initiativeEnity);
            tempFightWindow.showDamage(objNum, -reDamage);
            tempFightWindow.UpdateHp();
            initiativeEnity.PlayerCtrl.Strike();         
        }

        reflect = true;
        // Both use flags are cleared after one reflect, and the method returns false on every
        // path.
        monsterUseReflect = playerUseReflect = false;

        return false;
    }

    public override void Debuff(Character e)
    {

    }

    public override void Restore(Character e)
    {
        base.Restore(e);
        GameObject.Destroy(skillEffect, 1);
        EventDispatcher.RemoveObserver<string>(this, caster.GetType().Name + SkillEvents.Reflect, null);
    }
}
