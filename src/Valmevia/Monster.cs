/*
 * Builds an enemy from the monster or boss table row whose id matches the static
 * EntityManager.monsterID, scaling the current level's template stats by that row's multipliers.
 * It then mirrors the player's fight flow: dice land on the monster anchors and attack toward the
 * positive x side. Damage is run through the shield in the same way, but anger is never raised.
 * Skills are instantiated during construction, so a row whose skill names fail to resolve stops
 * the monster from being built.
 */
using Cloud;
using UnityEngine;
using System;
using DG.Tweening;

namespace Valmevia
{
    public class Monster : Character
    {
        private GameObject monsterModel;
        private Transform dice_1;
        private Transform dice_2;
        #region 变量
        private string[] skillStr;
        private string monsterModelName;
        private MonsterStruct monsterStruct;
        #endregion
        #region 属性

        /// <summary>
        /// Cached lookup of the monster's first dice anchor; CreateView also assigns it directly.
        /// </summary>
        private Transform Dice_1
        {
            get { return dice_1 ?? (dice_1 = GameObject.Find("MonsterRoll_1").transform); }
        }

        private Transform Dice_2
        {
            get { return dice_2 ?? (dice_2 = GameObject.Find("MonsterRoll_2").transform); }
        }
        #endregion
        #region  构造函数
        /// <summary>
        /// MainManager.isBoss equal to "0" selects MonsterData; any other value selects BossData.
        /// The constructor depends on EntityManager.monsterID being set to the wanted row id
        /// beforehand.
        /// </summary>
        public Monster()
        {
            type = 1;
            monsterModelName = String.Empty;
            if (MonoSingleton<MainManager>.Instance.isBoss == "0")
            {
                monsterStruct = OpenDatabase.MonsterData.Find((MonsterStruct ms) => { return ms.id == EntityManager.monsterID.ToString(); });
                monsterModelName = monsterStruct.model;

            }
            else {
                monsterStruct = OpenDatabase.BossData.Find((MonsterStruct ms) => { return ms.id == EntityManager.monsterID.ToString(); });
                monsterModelName = monsterStruct.model;
            }

            // The template row is CurrentLevel - 1, so CurrentLevel is 1-based. With template atk
            // 20, atkPara1 "1.5" and atkPara2 "3", the result is (int)(20 * 1.5) + 3 = 33. The
            // invariant culture keeps "1.5" parsing the same on any device locale.
            Attribute.Atk = (int)(Convert.ToInt32(OpenDatabase.MonsterMouldData[MonoSingleton<MainManager>.Instance.CurrentLevel - 1].atk) * Convert.ToSingle(monsterStruct.atkPara1, System.Globalization.CultureInfo.InvariantCulture)) + Convert.ToInt32(monsterStruct.atkPara2);
            Debug.Log(monsterStruct.id);
            Debug.Log(OpenDatabase.MonsterMouldData[MonoSingleton<MainManager>.Instance.CurrentLevel - 1].atk);
            Attribute.Hp = (int)(Convert.ToInt32(OpenDatabase.MonsterMouldData[MonoSingleton<MainManager>.Instance.CurrentLevel - 1].hp) * Convert.ToSingle(monsterStruct.hpPara1, System.Globalization.CultureInfo.InvariantCulture)) + Convert.ToInt32(monsterStruct.hpPara2);
            Debug.Log(OpenDatabase.MonsterMouldData[MonoSingleton<MainManager>.Instance.CurrentLevel - 1].hp);
            // Monsters always start at full HP; nothing is restored from PlayerPrefs.
            CurrHP = Attribute.Hp;
            SetSkills();
        }

        #endregion

        #region 方法

        /// <summary>
        /// Reuses a scene "Monster" object or creates one at x = -3, opposite the player at x = 3,
        /// then instantiates the model named in the data row under it.
        /// </summary>
        public override void CreateView()
        {
            entityRoot = GameObject.Find("Monster");
            if (entityRoot == null)
            {
                Debug.Log("entityRoot == null");
                entityRoot = new GameObject();
                entityRoot.name = "Monster";
                entityRoot.transform.position = new Vector3(-3, 0, 0);
            }

            monsterModel = ResourcesManager.Instance.GetResource<GameObject>(monsterModelName, "Art/Monster/");

            if (monsterModel != null)
            {
                monsterModel = GameObject.Instantiate<GameObject>(monsterModel);
                monsterModel.transform.SetParent(entityRoot.transform, false);
                playerController = monsterModel.AddComponent<PlayerController>();

                //如果怪物是BOSS
                if (monsterModelName.Contains("UB04"))
                {
                    // Applied only to models whose name contains UB04; the same value is set again
                    // just before the model is destroyed.
                    monsterModel.GetComponentInChildren<SkinnedMeshRenderer>().material.SetFloat("_DisappearOffset", 0.5f);
                }
            }
            else
            {
                Debug.Log("Model is  null");
                Debug.Log("monsterModelName:  " + monsterModelName);
                // Without a model the controller goes on the root, so the Idle, Roll and Attack
                // calls still have a target.
                playerController = entityRoot.AddComponent<PlayerController>();
            }

            playerController.Idle();
            dice_1 = GameObject.Find("MonsterRoll_1").transform;
            dice_2 = GameObject.Find("MonsterRoll_2").transform;

        }

        /// <summary>
        /// Destroys only the model and leaves the "Monster" root in place for the next monster.
        /// </summary>
        public override void ReleaseView()
        {
            if (monsterModel != null)
            {
                //如果怪物是BOSS
                if (monsterModelName.Contains("UB04"))
                {
                    monsterModel.GetComponentInChildren<SkinnedMeshRenderer>().material.SetFloat("_DisappearOffset", 0.5f);
                }
                GameObject.Destroy(monsterModel);
            }
        }
        #region 骰子
        /// <summary>
        /// Picks a random die from the hand when none is given and lets the base class register it.
        /// The die then lands on anchor 1 if it is the first used this turn, or anchor 2 otherwise.
        /// Unlike the player, both throws receive the caller's action as their finish callback.
        /// </summary>
        public override void RollDice(Dice dice, Action action = null)
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/throw", false);
            playerController.Roll();
            if (dice == null)
            {
                dice = dices[RandomHelper.Range(0, dices.Count)];
            }

            //判断在上面执行
            base.RollDice(dice, action);

            if (dicesUse.Count == 1)
            {
                dice.CreateView(Dice_1);
                dice.Roll(action);
                MonoSingleton<FightManager>.Instance.StartCoroutine(MonoSingleton<FightManager>.Instance.PlayDiceLandEffect(Dice_1));
            }
            else
            {
                dice.CreateView(Dice_2);
                dice.Roll(action);
                MonoSingleton<FightManager>.Instance.StartCoroutine(MonoSingleton<FightManager>.Instance.PlayDiceLandEffect(Dice_2));
            }

            EventDispatcher.PostEvent(DiceEvents.DiceRollNum);
        }
        #endregion
        /// <summary>
        /// Same parsing rules as the player's skills, but the comma list comes from this monster's
        /// data row.
        /// </summary>
        public override void SetSkills()
        {
            //被动技能字符串数组
            skillStr = monsterStruct.skillMould.Split(',');

            //五个字符串，一个主动技能，四个被动技能
            skills = new Skill[] {
                null,
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[0]).ToString()),this),
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[1]).ToString()),this),
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[2]).ToString()),this),
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[3]).ToString()),this),
            };
        }
        /// <summary>
        /// The die at index 1 alone carries the completion callback, so the follow-up slide and
        /// Settle hinge on the second die.
        /// </summary>
        public override void Attack(Character ch)
        {
            playerController.Attack();
            for (int i = 0; i < dicesUse.Count; i++)
            {
                if (i == 1)
                {
                    dicesUse[i].Attack(CompelteAttack);
                }
                else
                {
                    dicesUse[i].Attack(null);
                }
            }
        }
        /// <summary>
        /// Slides the used dice to local x = 3, the mirror of the player's -3. The second die's
        /// OutQuart tween finishes the round through Settle.
        /// </summary>
        private void CompelteAttack()
        {
            for (int i = 0; i < dicesUse.Count; i++)
            {
                if (i == 1)
                {
                    dicesUse[i].rootGo.transform.DOLocalMoveX(3, 0.5f).SetEase(Ease.OutQuart)
                        .OnComplete(CompleteMoveAttack);
                }
                else
                {
                    dicesUse[i].rootGo.transform.DOLocalMoveX(3, 0.5f);
                }
            }
        }
        private void CompleteMoveAttack()
        {
            Debuger.Log("CompleteMoveAttack");
            MonoSingleton<FightManager>.Instance.Settle();
        }
        /// <summary>
        /// Same shield rule as the player: shield 4 and num -6 leaves the shield at 0 and removes 2
        /// HP. No anger is added, and the event sends 2 to tag the monster.
        /// </summary>
        public override void Onhurt(int num)
        {
            int minattack = num;
            if (shield + num >= 0)
            {
                shield += num;
                num = 0;
            }
            else
            {
                num = shield + num;
                shield = 0;
            }
            CurrHP += num;
            if (CurrHP <= 0)
            {
                CurrHP = 0;
            }
            EventDispatcher.PostEvent(FightEvents.OnHurt, null, 2, minattack);
        }

        /// <summary>
        /// Parents the effect under the root without flipping it, and skips parenting when either
        /// object is missing.
        /// </summary>
        public override GameObject PlayDiceEffect(string effectName)
        {
            GameObject _effect = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>(effectName, "Art/Effect/skill/"));
            if (_effect != null && entityRoot != null)
            {
                _effect.transform.SetParent(entityRoot.transform, false);
            }
            return _effect;
        }

        public void Strike()
        {
            playerController.Strike();
        }
        /// <summary>
        /// Refills the hand to five dice without posting DiceAdd, so no UI is told about the new
        /// dice.
        /// </summary>
        public override void FillDice()
        {
            while (dices.Count < 5)
            {
                AddDice();
            }
        }
        #endregion
    }
}
