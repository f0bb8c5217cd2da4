/*
 * Defend lowers the opposing character's attack by a configured fraction. Restore writes the saved
 * value back, so it must receive the same character.
 */
using UnityEngine;
using Valmevia;

public class Defend : Skill
{
    public Defend(Character Caster) : base(Caster)
    {
        skillName = this.GetType().ToString();
    }

    public override void Buff()
    {
        
    }

    public override void Damage(Character e)
    {
        // The attack is saved before the cut. With Atk 80 and effect 0.25 the result is 80 - 20 =
        // 60, and Restore writes 80 back.
        initEnemyAtk = e.Attribute.Atk;
        e.Attribute.Atk -= (int)(e.Attribute.Atk * SkillConfig.getValue(skillName, effectStr));
        if (e.Attribute.Atk == 0)
        {
            e.Attribute.Atk = 0;
        }
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/skill_defend", false);
        skillEffect = caster.PlayDiceEffect("fangyu");
    }

    public override void Debuff(Character e)
    {
        
    }

    public override void Restore(Character e)
    {
        base.Restore(e);
        e.Attribute.Atk = initEnemyAtk;
        GameObject.Destroy(skillEffect);
        Debug.Log("Defend Recover: " + e.ToString());
    }
}
