/*
 * Luck gives the caster extra rolls through Buff and plays its sound and effect in Damage.
 */
using UnityEngine;
using Valmevia;

public class Luck : Skill
{
    public Luck(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {
        // Relies on tempFightWindow, which is set only by an earlier Damage call on this instance.
        caster.AditionalRollNum += (int)SkillConfig.getValue(skillName, effectStr);
        tempFightWindow.UpdateRollNum();
    }

    public override void Damage(Character e)
    {
        base.Damage(e);

        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_luck", false);
        skillEffect = caster.PlayDiceEffect("qiangyun");
        GameObject.Destroy(skillEffect, 3);
    }

    public override void Debuff(Character e)
    {
        
    }
}
