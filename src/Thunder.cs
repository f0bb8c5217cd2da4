/*
 * Thunder deals boost-scaled damage at a rate drawn at random between a configured minimum and
 * maximum, taken from the shield before HP.
 */
using UnityEngine;
using Valmevia;

public class Thunder : Skill
{
    public Thunder(Character Caster) : base(Caster)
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
        // Random.Range on floats includes both ends. With Atk 100, a rate range of 1.0 to 1.5 and
        // skillBoost 1, damage falls between 100 and 150 after truncation.
        float rateDamage = Random.Range(SkillConfig.getValue(skillName, damageStr, minValueStr), SkillConfig.getValue(skillName, damageStr, maxValueStr));
        damage = (int)(caster.Attribute.Atk * rateDamage  * caster.skillBoost);
        caster.skillBoost = 1f;

        int tempDamage = -damage;

        // This is the same shield-first split as Fire: only the overflow lowers CurrHP, while the
        // full damage is displayed.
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

        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_Thunder", false);
        skillEffect = e.PlayDiceEffect("light");
        e.PlayerCtrl.Strike();

        GameObject.Destroy(skillEffect, 3);
    }

    public override void Debuff(Character e)
    {
        base.Debuff(e);
    }
}
