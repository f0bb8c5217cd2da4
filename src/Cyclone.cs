/*
 * Cyclone sets the caster's crit value from config while it is active, and Damage only plays its
 * sound and effect. Restore sets crit back to 1.
 */
using UnityEngine;
using Valmevia;

public class Cyclone : Skill
{
    public Cyclone(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {
        Debug.Log("crit:   " + (int)SkillConfig.getValue(skillName, effectStr));
        // The cast truncates, so an effect of 2.5 gives crit 2.
        caster.crit = (int)SkillConfig.getValue(skillName, effectStr);
    }

    public override void Damage(Character e)
    {
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_wind", false);
        skillEffect = caster.PlayDiceEffect("xuanfeng");
    }

    public override void Debuff(Character e)
    {

    }

    public override void Restore(Character e)
    {
        base.Restore(e);
        caster.crit = 1;
        GameObject.Destroy(skillEffect, 3);
    }
}
