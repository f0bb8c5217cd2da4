/*
 * Ice deals shield-first, boost-scaled damage the same way Fire does. As a debuff it also takes a
 * configured number of extra rolls away from the target.
 */
using UnityEngine;
using Valmevia;

public class Ice : Skill
{
    public Ice(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {
        base.Buff();
    }

    public override void Damage(Character e)
    {
        base.Damage(e);
        // skillBoost is consumed by this hit and reset to 1 right after.
        damage = (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, damageStr)  * caster.skillBoost);
        caster.skillBoost = 1f;

        int tempDamage = -damage;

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

        if (e.CurrHP <= 0)
        {
            e.CurrHP = 0;
        }

        updateObjNum(e);
        tempFightWindow.showDamage(objNum, -damage);

        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_Ice", false);
        skillEffect = e.PlayDiceEffect("bingdong");
        e.PlayerCtrl.Strike();

        GameObject.Destroy(skillEffect, 3);
    }

    public override void Debuff(Character e)
    {
        base.Debuff(e);
        // Debuff uses tempFightWindow, which only Skill.Damage assigns, so Damage must have run on
        // this instance first. The configured count is truncated to int before it is subtracted.
        e.AditionalRollNum -= (int)SkillConfig.getValue(skillName, effectStr);
        tempFightWindow.UpdateRollNum();
    }
}
