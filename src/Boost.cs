/*
 * Boost raises the caster's attack by a configured fraction until Restore puts back the value
 * saved just before the raise.
 */
using UnityEngine;
using Valmevia;

public class Boost : Skill
{
    public Boost(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {

    }

    public override void Damage(Character e)
    {
        initCasterAtk = caster.Attribute.Atk;
        // With Atk 100 and an effect of 0.5 the attack becomes 150; the int cast truncates any
        // fractional bonus.
        caster.Attribute.Atk += (int)(caster.Attribute.Atk * SkillConfig.getValue(skillName, effectStr));
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_boost", false);
        skillEffect = caster.PlayDiceEffect("zengfu");
    }

    public override void Debuff(Character e)
    {

    }

    public override void Restore(Character e)
    {
        base.Restore(e);    
        caster.Attribute.Atk = initCasterAtk;
        GameObject.Destroy(skillEffect);
    }
}
