/*
 * Heal restores the caster's HP by attack times the configured effect, capped at maximum Hp, and
 * shows the amount on the caster's side.
 */
using UnityEngine;
using Valmevia;

public class Heal : Skill
{
    public Heal(Character Caster) : base(Caster)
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

        heal = (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, effectStr));
        caster.CurrHP += heal;
        // With Atk 50, effect 1.2, CurrHP 90 and Hp 100, heal is 60 and CurrHP is capped from 150
        // down to 100.
        if (caster.CurrHP > caster.Attribute.Hp)
        {
            caster.CurrHP = caster.Attribute.Hp;           
        }
        updateObjNum(caster);
        tempFightWindow.showDamage(objNum, heal);
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_heal", false);
        skillEffect = caster.PlayDiceEffect("zhiliao_001");

        GameObject.Destroy(skillEffect, 3);
    }

    public override void Debuff(Character e)
    {
        base.Debuff(e);
    }
}
