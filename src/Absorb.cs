/*
 * Absorb hits a target through its shield and then heals its caster by an amount based on the
 * caster's attack. It shows both numbers and plays a blood-drain sound and effect.
 */
using UnityEngine;
using Valmevia;

public class Absorb : Skill
{
    public Absorb(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {

    }
  
    public override void Damage(Character e)
    {
        base.Damage(e);       
        // The pending skillBoost multiplier is spent here and reset to 1, so it scales only this
        // one hit.
        damage = (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, damageStr) * caster.skillBoost);
        caster.skillBoost = 1f;

        int tempDamage = -damage;
        // The shield soaks damage first. With shield 30 and damage 50, tempDamage becomes -20 and
        // the shield 0; with shield 80, the shield drops to 30 and HP is untouched.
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

        // The heal ignores skillBoost and is capped at the caster's maximum Hp.
        heal = (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, effectStr));
        caster.CurrHP += heal;
        if (caster.CurrHP > caster.Attribute.Hp)
        {
            caster.CurrHP = caster.Attribute.Hp;
        }
        updateObjNum(caster);
        tempFightWindow.showDamage(objNum, heal);

        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_xixue", false);
        skillEffect = caster.PlayDiceEffect("xue");

        e.PlayerCtrl.Strike();

        GameObject.Destroy(skillEffect, 3);
    }

    public override void Debuff(Character e)
    {

    }
}
