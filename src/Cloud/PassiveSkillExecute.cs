/*
 * Carries out one passive skill effect whose kind comes from index and whose size is the
 * constructor's v. The constructor turns index into a name from methodNames, so skillName names
 * one of the effect methods below; index 0 yields NullSkill with no value or descriptions set.
 * Heal, Hurt, AddDiceNum, DiceMinimum and the skill-damage pair fetch the player or monster from
 * the EntityManager singleton and change HP, roll counts, a die or the skill boost. The dice-odds
 * methods change the extra odds on the DiceManager singleton instead. Each Add and Restore pair
 * uses the same value with opposite signs, so a Restore cancels its Add only when called on the
 * same instance.
 */
using UnityEngine;

namespace Cloud
{
    public class PassiveSkillExecute
    {
        /// <summary>
        /// Readable text for each effect, in the same order as methodNames. It is built only when
        /// index is not 0, so it stays null for NullSkill.
        /// </summary>
        public string[] passiveSkillEffectDescription;
        /// <summary>
        /// Shifted by one against the constructor's index: index 1 maps to Heal and index 9 to
        /// IncreaseSkillDamage, and an index above 9 falls outside the array.
        /// </summary>
        public static string[] methodNames =
            {
                    "Heal",
                    "Hurt",
                    "AddDiceNum",//增加投掷骰子数
                    "AddSixDiceProbability",//增加六面骰子概率
                    "AddTenDiceProbability",//增加十面骰子概率
                    "AddTwentyDiceProbability",//增加二十面骰子概率
                    "DiceMinimum",//骰子点数不低于某个数
                    "AppearSpecificDice",//带来指定骰子
                    "IncreaseSkillDamage" //增加技能伤害
                };
        public string skillName;

        /// <summary>
        /// Heal and Hurt read this as a percentage of the player's Atk, and IncreaseSkillDamage
        /// reads it as a percentage. The other effects use it as a raw count or odds amount.
        /// </summary>
        private int value;
        public Valmevia.FightWindow fw;
        /// <summary>
        /// Holds the last entity looked up by an effect method. Each method fetches it again before
        /// use, so the cached value only shows up in AddDiceNum's log line.
        /// </summary>
        private Valmevia.CharacterPlayer player;
        private Valmevia.Monster monster;

        public PassiveSkillExecute(int v, int index)
        {
            // Index 0 returns early, which leaves value at 0 and the description array null.
            if (index == 0)
            {
                skillName = "NullSkill";
                return;
            }


            this.value = v;
            passiveSkillEffectDescription = new string[] {
                "回复血量" + v,
                "造成伤害" + v,
                "增加点数" + v,
                "下一回合增加" + v + "面骰子出现几率",
                "下一回合增加" + v + "面骰子出现几率",
                "下一回合增加带技能骰子出现几率",
                "单个骰子点数至少为" + v,
                "下一回合必然出现" + v + "面骰子",
                "技能伤害增加",
            };
            skillName = methodNames[index - 1];
        }

        //暂不使用的技能方法
        public void NullSkill()
        {

        }

        //血量相关==============================================================
        public void Heal()
        {
            player = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityInterface.playerID) as Valmevia.CharacterPlayer;
            // Heals Atk * value / 100 with integer division, then caps the result at max HP. For
            // example, Atk 37 and value 50 give 1850 / 100 = 18.
            player.CurrHP = player.CurrHP + player.Attribute.Atk * value / 100;
            if (player.CurrHP > player.Attribute.Hp)
                player.CurrHP = player.Attribute.Hp;
            // Heal passes 1 and a positive amount here, while Hurt passes 0 and a negative one.
            Valmevia.MonoSingleton<ConfigInterface>.Instance.fightWindow.showDamage(1, player.Attribute.Atk * value / 100);
            Valmevia.MonoSingleton<ConfigInterface>.Instance.fightWindow.UpdateHp();
        }

        public void Hurt()
        {
            monster = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityManager.monsterID) as Valmevia.Monster;
            player = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityInterface.playerID) as Valmevia.CharacterPlayer;
            // Uses the same Atk * value / 100 amount as Heal, taken from the monster and floored
            // at 0 so its HP never goes negative.
            monster.CurrHP -= player.Attribute.Atk * value / 100;
            if (monster.CurrHP < 0)
                monster.CurrHP = 0;
            Valmevia.MonoSingleton<ConfigInterface>.Instance.fightWindow.showDamage(0, -(player.Attribute.Atk * value / 100));
            Valmevia.MonoSingleton<ConfigInterface>.Instance.fightWindow.UpdateHp();
        }

        //骰子相关=======================================
        public void AddDiceNum()
        {
            // Logs whatever player an earlier call cached on this instance, before the lookup
            // below refreshes it.
            Debug.Log("PassiveSkill-----------AddDiceNum" + this.player);
            player = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityInterface.playerID) as Valmevia.CharacterPlayer;
            // FightManager adds this to RollNum whenever it compares roll totals.
            player.AditionalRollNum += value;
        }

        public void AddSixDiceProbability()
        {
            // Raises six-sided odds by value and ten-sided odds by half of it. Value 5 gives +5
            // and +2, since 5 / 2 is 2 in integer division.
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraSixPro += value;
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraTenPro += value / 2;
        }

        /// <summary>
        /// Subtracts exactly what AddSixDiceProbability added, with the same integer halving, so
        /// the pair cancels out.
        /// </summary>
        public void RestoreSixDiceProbability()
        {
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraSixPro -= value;
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraTenPro -= value / 2;
        }

        /// <summary>
        /// Moves value / 2 from the six-sided extra to the ten-sided extra, so the sum of the two
        /// stays the same.
        /// </summary>
        public void AddTenDiceProbability()
        {
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraTenPro += value / 2;
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraSixPro -= value / 2;
        }

        public void RestoreTenDiceProbability()
        {
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraTenPro -= value / 2;
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraSixPro += value / 2;
        }

        /// <summary>
        /// No twenty-sided field is touched here; the effect only lowers both the six- and
        /// ten-sided extras by value / 2.
        /// </summary>
        public void AddTwentyDiceProbability()
        {
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraSixPro -= value / 2;
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraTenPro -= value / 2;
        }

        public void RestoreTwentyDiceProbability()
        {
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraSixPro += value / 2;
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.extraTenPro += value / 2;
        }

        /// <summary>
        /// Overwrites any earlier request, and no Restore method resets it.
        /// </summary>
        public void AppearSpecificDice()
        {
            Valmevia.MonoSingleton<Valmevia.DiceManager>.Instance.getSpecificDice = value;
        }

        /// <summary>
        /// Expects at least one die in DicesUse, since it reads the entry at Count - 1.
        /// </summary>
        public void DiceMinimum()
        {
            Valmevia.CharacterPlayer player = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityInterface.playerID) as Valmevia.CharacterPlayer;
            int diceCount = player.DicesUse.Count;
            // Raises only the last die in DicesUse, the one just rolled, and only when it rolled
            // below value.
            if (player.DicesUse[diceCount - 1].RollNum < value)
                player.DicesUse[diceCount - 1].RollNum = value;
        }

        public void IncreaseSkillDamage()
        {
            Valmevia.CharacterPlayer player = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityInterface.playerID) as Valmevia.CharacterPlayer;
            // value is a percentage: 50 adds 0.5, and 150 adds 1.5.
            player.skillBoost += value / 100f;
        }
        /// <summary>
        /// Subtracts the same value / 100f that IncreaseSkillDamage added.
        /// </summary>
        public void RestoreSkillDamage()
        {
            Valmevia.CharacterPlayer player = Valmevia.MonoSingleton<Valmevia.EntityManager>.Instance.FindEntity(Valmevia.EntityInterface.playerID) as Valmevia.CharacterPlayer;
            player.skillBoost -= value / 100f;
        }
    }

}
