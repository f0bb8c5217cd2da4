/*
 * Fire deals configured, boost-scaled damage to a target, taking it from the shield before HP, and
 * plays a fire effect on the target.
 */
using UnityEngine;
using Valmevia;

public class Fire : Skill
{
    public Fire(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {

    }

    public override void Damage(Character e)
    {
        // Called first so that tempFightWindow is found before showDamage uses it.
        base.Damage(e);
        damage = (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, damageStr) * caster.skillBoost);
        caster.skillBoost = 1f;

        int tempDamage = -damage;

        // Only the part that exceeds the shield reaches CurrHP, while the number shown is always
        // the full damage.
        if (e.shield + tempDamage >= 0)
        {
            e.shield += tempDamage;
            tempDamage = 0;
        }
        else
        {
            tempDamage = e.shield + tempDamage;
            e.shield = 0;
        }

        e.CurrHP += tempDamage;

        // HP is clamped at 0 so an overkill hit never leaves it negative.
        if (e.CurrHP <= 0)
        {
            e.CurrHP = 0;
        }
        updateObjNum(e);
        tempFightWindow.showDamage(objNum, -damage);
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_Fire", false);
        skillEffect = e.PlayDiceEffect("Fire_001");
        e.PlayerCtrl.Strike();

        GameObject.Destroy(skillEffect, 3);
    }

    public override void Debuff(Character e)
    {
        
    }
}
