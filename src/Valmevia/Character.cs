/*
 * Holds a combat character's stats and dice. The Anger and CurrHP setters write their values to
 * PlayerPrefs, and the CurrHP setter also runs the defeat handling. A character keeps two lists:
 * dices holds the dice it owns, at most five, and dicesUse holds the dice rolled since the last
 * ClearUseDice. RollDice moves one die from the first list to the second and adds its rolled value
 * to rollNum. ClearUseDice and ClearUseDiceNum reset these between attacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    /// <summary>
    /// 关卡内角色属性
    /// </summary>
    public struct Attribute
    {
        /// <summary>
        /// 生命值
        /// </summary>
        public int Hp;

        /// <summary>
        /// 攻击力
        /// </summary>
        public int Atk;

        /// <summary>
        /// 怒气
        /// </summary>
        private int anger;

        public int Anger
        {
            get { return anger; }
            // Every assignment also saves the value under the PlayerPrefs key "anger", so the
            // stored value follows the latest write.
            set { anger = value; PlayerPrefs.SetInt("anger", value); }
        }
        
    }

    /// <summary>
    /// 角色基类
    /// </summary>
    public class Character : Entity
    {
        /// <summary>
        /// 当前角色属性
        /// </summary>
        public Attribute Attribute;
        public int crit;//暴击

        /// <summary>
        /// This is the pool that AddDice fills, capped at five entries. RollDice and RemoveDice
        /// take dice out of it.
        /// </summary>
        protected readonly List<Dice> dices = new List<Dice>();

        /// <summary>
        /// Holds the dice moved here by RollDice. ClearUseDice releases their views and empties the
        /// list.
        /// </summary>
        protected readonly List<Dice> dicesUse = new List<Dice>();

        protected PlayerController playerController;

        /// <summary>
        /// 技能使用概率  未使用  2018-11-20
        /// </summary>
        public float skillBoost;

        public int shield;

        /// <summary>
        /// 技能
        /// </summary>
        public Skill[] skills;

        /// <summary>
        /// 角色Buff状态 0～1为正面状态，2～3负面状态，
        /// 0 不灵敏 不能使用后置技能
        /// 1 盾   受到伤害次数+1
        /// 2 麻痹 不能使用前置技能
        /// 3 流血 最后一颗不能使用
        /// </summary>
        public int[] buff;
        public int[] debuff;

        protected int rollNum;
        private int additionalRollNum;

        /// <summary>
        /// Only the value 0 gets special handling in CurrHP. Any other value is treated as the
        /// opponent.
        /// </summary>
        protected int type;         //0:玩家   1：对手/怪物

        private int currHp;   //hp

        /// <summary>
        /// 构造函数
        /// </summary>
        public Character()
        {
            additionalRollNum = 0;
            crit = 1;
            skillBoost = 1f;
            // Each buff array gets two slots, one per index.
            buff = new int[2];
            debuff = new int[2];

        }

        public PlayerController PlayerCtrl
        {
            get { return playerController; }
        }

        /// <summary>
        /// 投掷骰子的总数
        /// </summary>
        public int RollNum { get { return rollNum; } set { rollNum = value; } }
        public int AditionalRollNum { get { return additionalRollNum; } set { additionalRollNum = value; } }
        public int CurrHP
        {
            get
            {
                return currHp;
            }
            set
            {
                // The defeat branch runs only when the value changes to exactly 0. For example,
                // setting 3 to -2 skips it, and setting 0 while already at 0 does not run it
                // again.
                if (currHp != value && value == 0)
                {
                    if (type == 0)
                    {
                        Debug.Log("Player is Dead");
                        // For the player, the fight state is set to None, the FightWindow
                        // component is disabled, the battle music is swapped for the shock piano
                        // track, the GameOver scene is loaded and the fight window is closed.
                        MonoSingleton<FightManager>.Instance.FightStat = FightStat.None;

                        FightWindow _FW = GameObject.Find("FightWindow").GetComponent<FightWindow>();
                        _FW.enabled = false;

                        MonoSingleton<SoundManager>.Instance.StopAudio(MonoSingleton<MainManager>.Instance.MazeAttribute.battleBgm);
                          MonoSingleton<SoundManager>.Instance.PlayAudio("BGM/shock_piano");
                        MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.GameOver.ToString(), true, false);
                        MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.FightWindow);

                    }
                    else
                    {
                        MonoSingleton<FightManager>.Instance.MonsterDie();
                    }
                }

                // The new value is stored only after the handlers above have run. Code they
                // trigger that reads CurrHP still sees the old value.
                currHp = value;
                if (type == 0)
                {
                    // Only the player's HP is saved to PlayerPrefs.
                    PlayerPrefs.SetInt("currHp", currHp);
                }
            }
        }

        /// <summary>
        /// 设置技能
        /// </summary>
        public virtual void SetSkills()
        {
        }

        /// <summary>
        /// 补充骰子
        /// </summary>
        public virtual void FillDice()
        {
        }

        /// <summary>
        /// 实例化骰子特效
        /// </summary>
        /// <param name="effectName"></param>
        /// <returns></returns>
        public virtual GameObject PlayDiceEffect(string effectName)
        {
            // The base version creates a new, empty GameObject in the scene each time it is
            // called.
            return new GameObject();
        }

        /// <summary>
        /// 投骰子
        /// </summary>
        public virtual void RollDice(Dice dice, Action action = null)
        {

            if (dice != null)
            {
                if (dice.Skill != null)
                {
                    Debuger.Log(dice.Skill.GetType().Name);
                }
                // The die moves from the owned pool to the used list. Its rolled value comes from
                // DiceManager based on dice.Num and is added to the running total. The base
                // version ignores a null die and never invokes action.
                dices.Remove(dice);
                dice.RollNum = MonoSingleton<DiceManager>.Instance.GetRollNum(dice.Num);
                AddRollNum(dice.RollNum);
                dicesUse.Add(dice);
            }
        }

        /// <summary>
        /// 清空使用的骰子  攻击结束后执行 2018-11-20 
        /// </summary>
        public void ClearUseDice()
        {
            for (int i = 0; i < dicesUse.Count; i++)
            {
                // Each used die gets ReleaseView before the list is emptied.
                dicesUse[i].ReleaseView();
            }
            dicesUse.Clear();
        }

        /// <summary>
        /// 再摇一次
        /// </summary>
        public virtual void RefreshDice()
        {
        }

        /// <summary>
        /// 获取角色拥有的所有骰子
        /// </summary>
        /// <returns></returns>
        public List<Dice> GetAllDice()
        {
            // This returns the live list, so callers that change it change the character's dice.
            return dices;
        }

        /// <summary>
        /// 获取角色使用过的所有骰子
        /// </summary>
        /// <returns></returns>
        public List<Dice> GetAllUseDice()
        {
            return dicesUse;
        }

        /// <summary>
        /// 添加骰子数量
        /// </summary>
        protected Dice AddDice()
        {
            // The new die is returned even when AddDice rejected it because the pool was already
            // full.
            var dice = new Dice(this);
            AddDice(dice);
            return dice;
        }

        public void AddDice(Dice dice)
        {
            // At five dice, further dice are dropped without any notice.
            if (dices.Count >= 5)
            {
                return;
            }

            if (dice != null)
            {
                dices.Add(dice);
            }
        }

        /// <summary>
        /// 添加骰子数量
        /// </summary>
        /// <param name="diceNum"></param>
        public void AddRollNum(int diceNum)
        {
            rollNum += diceNum;
        }

        /// <summary>
        /// 删除骰子
        /// </summary>
        /// <param name="dice"></param>
        public void RemoveDice(Dice dice)
        {
            if (dice != null)
            {
                dices.Remove(dice);
            }
        }

        /// <summary>
        /// 全部骰子摇到同样点数时触发技能
        /// </summary>
        public virtual void RollSame()
        {
            // The base version only clears the used dice.
            ClearUseDice();
        }

        /// <summary>
        /// 攻击角色Ch
        /// </summary>
        /// <param name="ch">目标角色</param>
        public virtual void Attack(Character ch)
        {
        }

        /// <summary>
        /// 受到num点伤害
        /// </summary>
        /// <param name="num"></param>
        public virtual void Onhurt(int num)
        {
        }

        /// <summary>
        /// 清空投掷的总数
        /// </summary>
        public void ClearUseDiceNum()
        {
            // Only the totals are reset here. Neither dice list is touched.
            rollNum = 0;
            additionalRollNum = 0;
        }

        /// <summary>
        /// 清空所有骰子
        /// </summary>
        public void ClearDices()
        {
            dices.Clear();
        }
    }
}
