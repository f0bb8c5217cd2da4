/*
 * Shield adds attack times the configured effect to the caster's shield and refreshes the HP
 * display. Restore sets the shield to 0, discarding whatever is left.
 */
using UnityEngine;
using Valmevia;

public class Shield : Skill
{
    public Shield(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {
    }

    public override void Damage(Character e)
    {
        base.Damage(e);        
        // With Atk 60 and effect 0.5 the shield grows by 30, stacking on top of any existing
        // shield.
        caster.shield += (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, effectStr));
        MonoSingleton<FightManager>.Instance.fightWindow.UpdateHp();

        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_Shield", false);
        skillEffect = caster.PlayDiceEffect("molixishou_001");
    }

    public override void Debuff(Character e)
    {

    }

    public override void Restore(Character e)
    {
        base.Restore(e);
        caster.shield = 0;

        GameObject.Destroy(skillEffect, 3);
    }
}
