/*
 * Runs one dice battle between a CharacterPlayer and a Monster as a MonoSingleton. Update drives a
 * phase machine on fightStat: BeforeFighting refills both sides' dice, then MonsterRoll rolls the
 * monster's two dice and hands over to PlayerRoll. UseSkill fires the dice skills and records them
 * in skills, then shows the VS sign; StartAttack lets the higher roll total attack, and a tie
 * restarts the round. AttackSettle applies damage and undoes skills through SkillRestore.
 * MonsterDie plays the death, drops chest rewards, then loads the Main scene or, after a boss,
 * opens a portal.
 */
using Cloud;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Valmevia
{
    /// <summary>
    /// Event names for EventDispatcher. WhoWin posts FightWin with 1 for a player win and 2 for a
    /// monster win.
    /// </summary>
    public class FightEvents
    {
        public static readonly string FightWin = "FightWin";
        public static readonly string OnHurt = "OnHurt";
    }

    public class FightManager : MonoSingleton<FightManager>
    {
        #region val
        private CharacterPlayer player;
        private Monster monster;
        /// <summary>
        /// Current phase, read by Update every frame and set through the FightStat property or
        /// directly.
        /// </summary>
        private FightStat fightStat;
        private FightStat lastFightStat;
        /// <summary>
        /// IMonsterDie sets this from the scene object named Monster. BoxDrop and BossBox parent
        /// their chest to it, so they depend on that lookup having run first.
        /// </summary>
        private Transform monsterPosition;
        /// <summary>
        /// The chest spawned last. PopIcon parents its icons to it, so it must exist before any
        /// DropBonus call.
        /// </summary>
        private GameObject box;

        private GameObject deathEffect;
        public FightWindow fightWindow;
        /// <summary>
        /// Invisible click area over the boss portal, created in BossBox and destroyed in
        /// EnterPortal.
        /// </summary>
        private GameObject button;

        /// <summary>
        /// Slots 0-1 hold the player's fired dice skills and slots 2-3 the monster's. SkillRestore
        /// undoes them and clears the slots, so a skill is restored only once.
        /// </summary>
        Skill[] skills = new Skill[4];
        public int freshConsume;
        /// <summary>
        /// Guard that lets MonsterDie start the death sequence only once; nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool isLoading;
        public int initPlayerAtk;
        public int initMonsterAtk;
        /// <summary>
        /// Seconds between the monster's dice rolls in MonsterRoll.
        /// </summary>
        private float monsterIntervalTime = 0.2f;

        #endregion

        #region get and set
        public FightStat FightStat
        {
            get { return fightStat; }
            set { fightStat = value; }
        }
        #endregion
        /// <summary>
        /// Coroutine that waits 0.5 s, plays the landing sound, spawns the effect under t, shakes
        /// the camera and removes the effect 2 s later.
        /// </summary>
        public IEnumerator PlayDiceLandEffect(Transform t)
        {
            yield return new WaitForSeconds(0.5f);
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/Earth", false);
            GameObject tempPrefab = Singleton<ResourcesManager>.Instance.GetResource<GameObject>("shaizi_tou_001", "Art/Effect/skill/");
            GameObject tempGo = GameObject.Instantiate(tempPrefab);
            tempGo.transform.SetParent(t, false);
            MonoSingleton<Cloud.CameraShock>.Instance.shock();
            GameObject.Destroy(tempGo, 2f);
        }

        #region public function
        /// <summary>
        /// Must be called before the first Update, which reads monster.CurrHP every frame.
        /// </summary>
        public void SetFightCharacter(CharacterPlayer player, Monster monster)
        {
            this.player = player;
            this.monster = monster;
        }
        #endregion
        #region private function
        /// <summary>
        /// Runs every frame while in MonsterRoll. The first call of a round, marked by
        /// monsterRollLastTime being 0, rolls die one. Each later call at least 0.2 s after the
        /// last one rolls die two while fewer than two dice are in use, then switches to
        /// PlayerRoll. Starting at t = 10.0, the first roll is at 10.0, the second at about 10.2
        /// and the hand-over at about 10.4.
        /// </summary>
        private void MonsterRoll()
        {
            fightWindow.HideWinTrans();
            fightWindow.UpdateHp();
            fightWindow.UpdateAnger();
            fightWindow.UpdateAtkDuringSkill();

            if (monsterRollLastTime == 0)
            {
                if (monster != null)
                {
                    monster.RollDice(null, DiceShow);
                }
                monsterRollLastTime = Time.time;
            }

            if (Time.time >= (monsterRollLastTime + monsterIntervalTime))
            {
                if (monster != null)
                {
                    List<Dice> tempDices = monster.GetAllUseDice();
                    // Two dice in use means both have been rolled, so control passes to the
                    // player.
                    if (tempDices.Count < 2)
                    {
                        monster.RollDice(null, MonsterRollComplete);
                    }
                    else
                    {
                        FightStat = FightStat.PlayerRoll;
                    }
                }
                // Restamped on every elapsed interval so that each step waits another 0.2 s.
                monsterRollLastTime = Time.time;
            }
        }
        /// <summary>
        /// Roll callback for the first monster die; it reveals that die's number.
        /// </summary>
        private void DiceShow()
        {
            List<Dice> tempDices = monster.GetAllUseDice();
            tempDices[0].ShowNum();
        }
        /// <summary>
        /// Roll callback for the second die. It reads index 1, so at least two dice must be in use.
        /// </summary>
        private void MonsterRollComplete()
        {
            List<Dice> tempDices = monster.GetAllUseDice();
            if (tempDices[1] != null)
            {
                tempDices[1].ShowNum();
            }
        }

        /// <summary>
        /// Started by name so MonsterDie can halt it with StopCoroutine("IUseSkill"); Unity's
        /// string overload stops only coroutines that were started by name.
        /// </summary>
        public void UseSkill()
        {
            StartCoroutine("IUseSkill");
        }
        /// <summary>
        /// Fires dice skills in a fixed order: player die 0, player die 1, monster die 0, then
        /// monster die 1. Each step needs both sides alive and a skill on that die. It plays the
        /// roll animation, waits 0.5 s, applies Damage, Buff and Debuff to the other side and
        /// stores the skill in its slot. A kill makes every later step fail its check.
        /// </summary>
        IEnumerator IUseSkill()
        {
            FightWindow tempFightWindow = GameObject.Find("FightWindow").GetComponent<FightWindow>();
            List<Dice> tempPlayerUseDice = player.GetAllUseDice();
            List<Dice> tempMonsterUseDice = monster.GetAllUseDice();

            yield return new WaitForSeconds(1);
            if (player.CurrHP != 0 && monster.CurrHP != 0 && tempPlayerUseDice.Count > 0 && tempPlayerUseDice[0].hasSkill())
            {
                player.PlayerCtrl.Roll(null);
                yield return new WaitForSeconds(0.5f);
                // Rechecks the count after the wait and ends the coroutine if the list now holds
                // fewer dice.
                if (tempPlayerUseDice.Count <= 0) yield break;
                tempPlayerUseDice[0].Skill.Damage(monster);
                tempPlayerUseDice[0].Skill.Buff();
                tempPlayerUseDice[0].Skill.Debuff(monster);
                tempFightWindow.UpdateHp();
                tempFightWindow.UpdateAtkDuringSkill();
                // Kept so that SkillRestore can later call Restore on this skill.
                skills[0] = tempPlayerUseDice[0].Skill;
                yield return new WaitForSeconds(0.5f);

            }

            if (player.CurrHP != 0 && monster.CurrHP != 0 && tempPlayerUseDice.Count > 1 && tempPlayerUseDice[1].hasSkill())
            {
                player.PlayerCtrl.Roll(null);
                yield return new WaitForSeconds(0.5f);
                if (tempPlayerUseDice.Count <= 1) yield break;
                tempPlayerUseDice[1].Skill.Damage(monster);
                tempPlayerUseDice[1].Skill.Buff();
                tempPlayerUseDice[1].Skill.Debuff(monster);
                tempFightWindow.UpdateHp();
                tempFightWindow.UpdateAtkDuringSkill();
                skills[1] = tempPlayerUseDice[1].Skill;
                yield return new WaitForSeconds(0.5f);

            }

            if (player.CurrHP != 0 && monster.CurrHP != 0 && tempMonsterUseDice.Count > 0 && tempMonsterUseDice[0].hasSkill())
            {
                monster.PlayerCtrl.Roll(null);
                yield return new WaitForSeconds(0.5f);
                if (tempMonsterUseDice.Count <= 0) yield break;
                tempMonsterUseDice[0].Skill.Damage(player);
                tempMonsterUseDice[0].Skill.Buff();
                tempMonsterUseDice[0].Skill.Debuff(player);
                tempFightWindow.UpdateHp();
                tempFightWindow.UpdateAtkDuringSkill();
                skills[2] = tempMonsterUseDice[0].Skill;
                yield return new WaitForSeconds(0.5f);
            }

            if (player.CurrHP != 0 && monster.CurrHP != 0 && tempMonsterUseDice.Count > 1 && tempMonsterUseDice[1].hasSkill())
            {
                monster.PlayerCtrl.Roll(null);
                yield return new WaitForSeconds(0.5f);
                if (tempMonsterUseDice.Count <= 1) yield break;
                tempMonsterUseDice[1].Skill.Damage(player);
                tempMonsterUseDice[1].Skill.Buff();
                tempMonsterUseDice[1].Skill.Debuff(player);
                tempFightWindow.UpdateHp();
                tempFightWindow.UpdateAtkDuringSkill();
                skills[3] = tempMonsterUseDice[1].Skill;
                yield return new WaitForSeconds(0.5f);
            }

            // After a kill the round ends here, with no VS sign or attack.
            if (this.player.CurrHP == 0 || this.monster.CurrHP == 0)
                yield break;

            StartCoroutine(PlayVSEffect());
        }

        /// <summary>
        /// Shows the VS sign for 1 s, then settles the passive events and starts the attack. Update
        /// hides the sign again at BeforeFighting.
        /// </summary>
        IEnumerator PlayVSEffect()
        {
            fightWindow.vs.SetActive(true);
            yield return new WaitForSeconds(1);
            WhoWin();
            StartAttack();
        }

        /// <summary>
        /// Compares the totals of RollNum plus AditionalRollNum, and the higher side attacks. For
        /// example, player 7 + 2 = 9 against monster 8 + 0 means the player attacks the monster.
        /// Equal totals undo the skills and restart the round at BeforeFighting.
        /// </summary>
        void StartAttack()
        {
            // Dice info is hidden only when both sides hold at least two dice.
            if (monster.GetAllUseDice().Count > 1 && player.GetAllUseDice().Count > 1)
            {
                monster.GetAllUseDice()[0].HideInfo();
                monster.GetAllUseDice()[1].HideInfo();
                player.GetAllUseDice()[0].HideInfo();
                player.GetAllUseDice()[1].HideInfo();
            }



            if (player.RollNum + player.AditionalRollNum < monster.RollNum + monster.AditionalRollNum)
            {
                MonoSingleton<SoundManager>.Instance.PlayAudio("SE/attack");
                monster.Attack(player);
                fightWindow.ScaleRollText(1);
            }
            else if (player.RollNum + player.AditionalRollNum > monster.RollNum + monster.AditionalRollNum)
            {
                MonoSingleton<SoundManager>.Instance.PlayAudio("SE/attack");
                player.Attack(monster);
                fightWindow.ScaleRollText(0);
            }
            else
            {
                monster.RollSame();
                player.RollSame();
                FightWindow fightWindow = GameObject.Find("FightWindow").GetComponent<FightWindow>();
                fightWindow.HideWinTrans();
                SkillRestore();
                StartFight();
            }
        }

        /// <summary>
        /// Setting BeforeFighting makes the next Update refill both sides' dice.
        /// </summary>
        public void StartFight()
        {
            fightWindow.ScaleRollText(3);
            FightStat = FightStat.BeforeFighting;
        }

        /// <summary>
        /// Clears both sides' used dice, then lets AttackSettle apply the round's damage.
        /// </summary>
        public void Settle()
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/Damage");
            player.ClearUseDice();
            monster.ClearUseDice();
            AttackSettle();
        }
        /// <summary>
        /// Undoes skills in reverse firing order, slots 3 down to 0, against the same target each
        /// skill hit in IUseSkill: monster skills against the player and player skills against the
        /// monster. The fresh array makes a second call do nothing until new skills fire.
        /// </summary>
        public void SkillRestore()
        {
            if (skills[3] != null)
                skills[3].Restore(player);
            if (skills[2] != null)
                skills[2].Restore(player);
            if (skills[1] != null)
                skills[1].Restore(monster);
            if (skills[0] != null)
                skills[0].Restore(monster);
            skills = new Skill[4];
        }
        /// <summary>
        /// The side with the lower total takes the winner's Atk times crit. Atk 12 with crit 2
        /// passes -24 to Onhurt and 24 to the reflect event, which is named after the side that was
        /// hit. Equal totals restart the round instead.
        /// </summary>
        public void AttackSettle()
        {
            int extraHurt;
            if (player.RollNum + player.AditionalRollNum < monster.RollNum + monster.AditionalRollNum)
            {
                extraHurt = monster.Attribute.Atk * monster.crit;
                player.Onhurt(-(monster.Attribute.Atk * monster.crit));
                player.PlayDiceEffect("mingzhong_sz_001");
                player.Strike();
                StartCoroutine(PostReflectEvent("CharacterPlayer", extraHurt, monster));
                SkillRestore();
            }
            else if (player.RollNum + player.AditionalRollNum > monster.RollNum + monster.AditionalRollNum)
            {
                extraHurt = player.Attribute.Atk * player.crit;
                monster.Onhurt(-(player.Attribute.Atk * player.crit));
                monster.PlayDiceEffect("mingzhong_sz_001");
                monster.Strike();
                StartCoroutine(PostReflectEvent("Monster", extraHurt, player));
                SkillRestore();
            }
            else
            {
                StartFight();
            }
        }

        IEnumerator PostReflectEvent(string user, int damage, Character enemy)
        {
            // The event name is the hurt side's name plus SkillEvents.Reflect. The coroutine posts
            // before its first yield, so the event fires during the StartCoroutine call.
            EventDispatcher.PostEvent<string>(user + SkillEvents.Reflect, this, user, damage, enemy);
            yield break;
        }

        /// <summary>
        /// Exactly one of the lose, win or tie passive events fires, since the three comparisons
        /// exclude each other. Because win starts at 1, a tie is posted as 1, the same as a player
        /// win.
        /// </summary>
        public void WhoWin()
        {
            int win = 1;//1:player win, 2:monster win
            if (player.RollNum + player.AditionalRollNum < monster.RollNum + monster.AditionalRollNum)
            {
                win = 2;
            }
            if (player.RollNum + player.AditionalRollNum < monster.RollNum + monster.AditionalRollNum)
            {
                PassiveSkill.Instance.InvokeLastLoseEvent();
            }
            if (player.RollNum + player.AditionalRollNum > monster.RollNum + monster.AditionalRollNum)
            {
                PassiveSkill.Instance.InvokeLastWinEvent();
            }
            if (player.RollNum + player.AditionalRollNum == monster.RollNum + monster.AditionalRollNum)
            {
                PassiveSkill.Instance.InvokeTieEvent();
            }
            EventDispatcher.PostEvent<string>(FightEvents.FightWin, this, win);
        }

        /// <summary>
        /// Stops IUseSkill so no more skills fire after the monster dies, then runs the death
        /// sequence once.
        /// </summary>
        public void MonsterDie()
        {
            if (isLoading)
                return;
            isLoading = true;
            StopCoroutine("IUseSkill");
            StartCoroutine(IMonsterDie());
        }

        IEnumerator IMonsterDie()
        {
            yield return new WaitForSeconds(0.5f);
            // If the player is also down, nothing further happens here.
            if (player.CurrHP != 0)
            {
                MonoSingleton<SoundManager>.Instance.PlayAudio("SE/Collapse");
                yield return new WaitForSeconds(0.5f);
                monsterPosition = GameObject.Find("Monster").transform;
                GameObject tempPrefab = Singleton<ResourcesManager>.Instance.GetResource<GameObject>("dead", "Art/Effect/skill/");
                deathEffect = GameObject.Instantiate(tempPrefab);
                deathEffect.transform.SetParent(monsterPosition);
                deathEffect.transform.localPosition = new Vector3(0, 0, 0);
                MonoSingleton<Cloud.CameraShock>.Instance.shock();
                // Pending skills are restored before the phase is set to None.
                SkillRestore();
                fightStat = FightStat.None;
                monster.ReleaseView();
                yield return new WaitForSeconds(0.2f);
                // isBoss is a string flag. "0" takes the normal path with a single chest and a
                // scene change; any other value takes the boss path with three rewards and a
                // portal.
                if (MonoSingleton<MainManager>.Instance.isBoss == "0")
                {
                    StartCoroutine(BoxDrop());
                    player.PlayerCtrl.Victory();
                    MonoSingleton<ConversationManager>.Instance.NumberOfKill += 1;
                    MonoSingleton<ConversationManager>.Instance.KillMonster();
                    GameObject cw = GameObject.Find("ConversationWindow");
                    // Turns input on while a conversation window is showing.
                    if (cw != null && cw.gameObject.activeInHierarchy)
                    {
                        Debug.Log("WindowManager.Instance.EventSystem.enabled = true; ");
                        MonoSingleton<WindowManager>.Instance.EventSystem.enabled = true;
                    }

                    // ChangeScene starts 3 s after the chest drop begins.
                    yield return new WaitForSeconds(3);
                    StartCoroutine(ChangeScene());
                }
                else
                {
                    StartCoroutine(BossBox());
                    player.PlayerCtrl.Victory();
                    MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.FightWindow);
                    monster.CurrHP = monster.Attribute.Hp;
                }
            }
        }

        /// <summary>
        /// Polls once a second until the ConversationWindow found at the start is gone or inactive.
        /// It then turns input off, closes the fight window, calls DestroyNodeObject and, after 0.1
        /// s, loads the Main scene.
        /// </summary>
        IEnumerator ChangeScene()
        {
            GameObject cw = GameObject.Find("ConversationWindow");
            Debug.Log("transform.parent.Find;   " + cw);
            while (cw != null && cw.gameObject.activeInHierarchy)
            {
                yield return new WaitForSeconds(1);
            }
            Debug.Log("WindowManager.Instance.EventSystem.enabled = false; ");
            MonoSingleton<WindowManager>.Instance.EventSystem.enabled = false;
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.FightWindow);
            MonoSingleton<MainManager>.Instance.DestroyNodeObject();
            yield return new WaitForSeconds(0.1f);
            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Main.ToString());
            monster.CurrHP = monster.Attribute.Hp;
        }

        /// <summary>
        /// Boss reward: opens a chest under monsterPosition and grants all three reward types 0.5 s
        /// apart, unlike the single weighted pick in BoxDrop. It then spawns the portal and lays an
        /// invisible clickable button over it that calls EnterPortal. Finally it stops the window's
        /// HP coroutines and clears both sides' dice.
        /// </summary>
        IEnumerator BossBox()
        {
            GameObject tempPrefab = Singleton<ResourcesManager>.Instance.GetResource<GameObject>("C_baoxiang_02_open", "Art/Box/");
            box = GameObject.Instantiate(tempPrefab);
            box.transform.SetParent(monsterPosition);
            box.transform.localPosition = new Vector3(0f, 0, 0);
            yield return new WaitForSeconds(0.5f);
            DropBonus(0);
            yield return new WaitForSeconds(0.5f);
            DropBonus(1);
            yield return new WaitForSeconds(0.5f);
            DropBonus(2);
            yield return new WaitForSeconds(0.5f);
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/gate");
            GameObject portal = GameObject.Instantiate(Singleton<ResourcesManager>.Instance.GetResource<GameObject>("chuansongmen", "Art/Effect/Skill/"));
            // Maps the portal's world position to screen space with the main camera. When UIRoot
            // has a Camera child, the point goes back into that camera's world space with z = 0;
            // otherwise raw screen coordinates are used.
            Vector3 tempPosition = Camera.main.WorldToScreenPoint(portal.transform.position);
            GameObject uiRoot = GameObject.Find("UIRoot");
            if (uiRoot.transform.Find("Camera"))
            {
                Camera tempCa = uiRoot.transform.Find("Camera").GetComponent<Camera>();
                tempPosition = tempCa.ScreenToWorldPoint(tempPosition);
                tempPosition.z = 0;
            }
            button = new GameObject("Button");
            button.transform.SetParent(uiRoot.transform);
            Image trigger = button.AddComponent<Image>();
            // A bottom-centre pivot makes the 4 by 5 hit area rise from the portal's base.
            button.GetComponent<RectTransform>().sizeDelta = new Vector2(4f, 5f);
            button.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0f);
            button.transform.position = tempPosition;
            // Fully transparent but still an Image, so it keeps receiving clicks.
            trigger.color = new Color(0f, 0f, 0f, 0f);
            EventTriggerListener.Get(button).onClick = EnterPortal;

            fightWindow.StopCoroutine("ReduceMonsterHpO");
            fightWindow.StopCoroutine("ReducePlayerHpO");
            monster.ClearUseDice();
            player.ClearUseDice();
            MonoSingleton<ConversationManager>.Instance.BossDie();
        }


        private void EnterPortal(GameObject go)
        {
            // The button is removed so it cannot be clicked again.
            GameObject.Destroy(button);
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.BonusWindow);
        }

        /// <summary>
        /// Non-boss reward: finds the drop row for the current level and picks one reward type by
        /// weight. It then draws a random amount in that type's range and hands both to PopIcon.
        /// The row's fields are strings converted with Convert.ToInt32.
        /// </summary>
        private void DropBonus()
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/item");

            DropStruct dropDataItem = new DropStruct();
            dropDataItem = OpenDatabase.DropData.Find(x => x.level == MonoSingleton<MainManager>.Instance.CurrentLevel.ToString());
            int drop;
            if (dropDataItem.level == MonoSingleton<MainManager>.Instance.CurrentLevel.ToString())
            {
                int atkProbability = Convert.ToInt32(dropDataItem.atkProbability);
                int hpProbability = Convert.ToInt32(dropDataItem.hpProbability);
                int diamondProbability = Convert.ToInt32(dropDataItem.diamondProbability);

                int totalProbability = atkProbability + hpProbability + diamondProbability;
                // Weighted pick: Range(1, total+1) gives 1..total inclusive, then each weight is
                // subtracted in turn. With weights 30/30/40, a roll of 30 still gives attack
                // because of the <= test.
                int first = UnityEngine.Random.Range(1, totalProbability + 1);
                first -= atkProbability;
                if (first <= 0)
                {
                    int atkMin = Convert.ToInt32(dropDataItem.atkMinvalue);
                    int atkMax = Convert.ToInt32(dropDataItem.atkMaxvalue);
                    // Unity's integer Range excludes its maximum, hence atkMax + 1: a range of 3
                    // to 5 gives 3, 4 or 5.
                    int atkBonusValue = UnityEngine.Random.Range(atkMin, atkMax + 1);
                    // Type code for PopIcon: 0 is attack, 1 is HP and 2 is diamonds.
                    drop = 0;
                    StartCoroutine((PopIcon("UI/UIWidget/FightWidget/AtkBonus", new Vector3(2.2f, 2.4f, 1.5f), drop, atkBonusValue)));
                }
                else
                {
                    first -= hpProbability;
                    if (first <= 0)
                    {
                        int hpMin = Convert.ToInt32(dropDataItem.hpMinvalue);
                        int hpMax = Convert.ToInt32(dropDataItem.hpMaxvalue);
                        int hpBonusValue = UnityEngine.Random.Range(hpMin, hpMax + 1);
                        drop = 1;
                        StartCoroutine(PopIcon("UI/UIWidget/FightWidget/HPBonus", new Vector3(2.2f, 2.4f, 1.5f), drop, hpBonusValue));
                    }
                    else
                    {
                        first -= diamondProbability;
                        if (first <= 0)
                        {
                            int diamondMin = Convert.ToInt32(dropDataItem.diamondMinvalue);
                            int diamondMax = Convert.ToInt32(dropDataItem.diamondMaxvalue);
                            int diamondBonusValue = UnityEngine.Random.Range(diamondMin, diamondMax + 1);
                            drop = 2;
                            StartCoroutine(PopIcon("UI/UIWidget/FightWidget/DiamondBonus", new Vector3(0.2f, 2.6f, 1.5f), drop, diamondBonusValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Boss variant: index picks the reward type directly (0 attack, 1 HP, 2 diamonds), with a
        /// random amount from the level's range. Any other index only plays the sound.
        /// </summary>
        private void DropBonus(int index)
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/item");
            DropStruct dropDataItem = new DropStruct();
            dropDataItem = OpenDatabase.DropData.Find(x => x.level == MonoSingleton<MainManager>.Instance.CurrentLevel.ToString());
            if (dropDataItem.level == MonoSingleton<MainManager>.Instance.CurrentLevel.ToString())
            {
                if (index == 0)
                {
                    int atkMin = Convert.ToInt32(dropDataItem.atkMinvalue);
                    int atkMax = Convert.ToInt32(dropDataItem.atkMaxvalue);
                    int atkBonusValue = UnityEngine.Random.Range(atkMin, atkMax + 1);
                    StartCoroutine(PopIcon("UI/UIWidget/FightWidget/AtkBonus", new Vector3(2.2f, 2.4f, 1.5f), index, atkBonusValue));
                }
                else if (index == 1)
                {
                    int hpMin = Convert.ToInt32(dropDataItem.hpMinvalue);
                    int hpMax = Convert.ToInt32(dropDataItem.hpMaxvalue);
                    int hpBonusValue = UnityEngine.Random.Range(hpMin, hpMax + 1);
                    StartCoroutine(PopIcon("UI/UIWidget/FightWidget/HPBonus", new Vector3(2.2f, 2.4f, 1.5f), index, hpBonusValue));
                }
                else if (index == 2)
                {
                    int diamondMin = Convert.ToInt32(dropDataItem.diamondMinvalue);
                    int diamondMax = Convert.ToInt32(dropDataItem.diamondMaxvalue);
                    int diamondBonusValue = UnityEngine.Random.Range(diamondMin, diamondMax + 1);
                    StartCoroutine(PopIcon("UI/UIWidget/FightWidget/DiamondBonus", new Vector3(0.2f, 2.6f, 1.5f), index, diamondBonusValue));
                }
            }
        }

        /// <summary>
        /// Opens the normal chest slightly left of the monster, then grants one weighted reward
        /// after 0.2 s.
        /// </summary>
        IEnumerator BoxDrop()
        {
            GameObject tempPrefab = Singleton<ResourcesManager>.Instance.GetResource<GameObject>("C_baoxiang_01_open", "Art/Box/");
            box = GameObject.Instantiate(tempPrefab);
            box.transform.SetParent(monsterPosition);
            box.transform.localPosition = new Vector3(-0.2f, 0, 0);
            yield return new WaitForSeconds(0.2f);
            DropBonus();
            yield return new WaitForSeconds(0);
        }

        public void DestroyEffect(GameObject go)
        {
            GameObject.Destroy(go, 2);
        }

        /// <summary>
        /// Grants the reward at once, saving atk and hp to PlayerPrefs while diamonds only change
        /// on the player. It then animates the icon, which rises for iconFlyTime and turns into a
        /// light that slerps toward end. The window counter refreshes only after that.
        /// </summary>
        private IEnumerator PopIcon(string path, Vector3 end, int type, int amount)
        {
            switch (type)
            {
                case 0:
                    player.Attribute.Atk += amount;
                    PlayerPrefs.SetInt("atk", player.Attribute.Atk);
                    break;
                case 1:
                    player.Attribute.Hp += amount;
                    PlayerPrefs.SetInt("hp", player.Attribute.Hp);
                    player.CurrHP += amount;
                    break;
                case 2:
                    player.Diamond += amount;
                    break;
                default:
                    break;
            }
            MonoSingleton<WindowManager>.Instance.EventSystem.enabled = true;
            GameObject objectIcon = Resources.Load(path) as GameObject;
            objectIcon = Instantiate(objectIcon);
            objectIcon.transform.SetParent(box.transform);
            objectIcon.transform.localPosition = new Vector3(0, -0.22f, 0);
            objectIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            TextMesh text = objectIcon.transform.Find("Text").GetComponent<TextMesh>();
            text.text = "+" + amount;
            //飞行
            float height = MonoSingleton<ConfigInterface>.Instance.iconHeight;
            // Rise speed per second is iconHeight / iconFlyTime, so a height of 1 over 0.5 s rises
            // 2 units a second for about 0.5 s.
            Vector3 deltaPosition = new Vector3(0, height / MonoSingleton<ConfigInterface>.Instance.iconFlyTime, 0);
            yield return new WaitForSeconds(0.5f);
            float time = MonoSingleton<ConfigInterface>.Instance.iconFlyTime;
            while (time >= 0)
            {
                objectIcon.transform.localPosition += deltaPosition * Time.deltaTime;
                time -= Time.deltaTime;
                yield return new WaitForSeconds(Time.deltaTime);
            }
            GameObject light = Resources.Load("Art/Effect/skill/feixing") as GameObject;
            light = Instantiate(light);
            light.transform.position = objectIcon.transform.position;
            Destroy(objectIcon);
            yield return new WaitForSeconds(0.2f);
            // Stops once the light's local x reaches 99% of end.x; a light already past that point
            // skips the move.
            while (light.transform.localPosition.x < end.x * 0.99f)
            {
                light.transform.localPosition = Vector3.Slerp(light.transform.localPosition, end, MonoSingleton<ConfigInterface>.Instance.starSpeed);
                yield return new WaitForSeconds(0.02f);
            }
            Destroy(light, 0.2f);
            // The counters refresh after the flight, although the values changed before it.
            switch (type)
            {
                case 0:
                    fightWindow.UpdateAtk();
                    break;
                case 1:
                    fightWindow.UpdateHp();
                    break;
                case 2:
                    fightWindow.UpdateDiamond();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Shows only the child of Background whose position matches the maze's fightBackground
        /// number; an index outside the child count hides them all.
        /// </summary>
        public void ShowFightBackground()
        {
            int index = Convert.ToInt32(MonoSingleton<MainManager>.Instance.MazeAttribute.fightBackground);
            Transform t = GameObject.Find("Background").transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform child = t.GetChild(i);
                if (index == i)
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        public void InitFreshConsume()
        {
            freshConsume = 10;
            fightWindow.UpdateFreshConsume();
        }
        #endregion
        #region life circle
        /// <summary>
        /// A value of 0 marks that the monster has not rolled yet this round; BeforeFighting resets
        /// it.
        /// </summary>
        private float monsterRollLastTime;

        /// <summary>
        /// A dead monster forces None every frame, which halts the phases. BeforeFighting does all
        /// its work in one frame and moves to MonsterRoll. Phases without a case here, such as
        /// PlayerRoll, do nothing in Update.
        /// </summary>
        void Update()
        {
            if (monster.CurrHP == 0)
            {
                fightStat = FightStat.None;
            }

            switch (fightStat)
            {
                case FightStat.None:
                    break;
                case FightStat.BeforeFighting:
                    fightWindow.vs.SetActive(false);

                    // The half-HP passive fires at or below half: HP 50 of 100 triggers it (100 <=
                    // 100), but 51 does not (102 > 100). It fires again each round while HP stays
                    // that low.
                    if (player.CurrHP * 2 <= player.Attribute.Hp)
                        PassiveSkill.Instance.InvokeHalfHPEvent();
                    player.ClearUseDiceNum();
                    monster.ClearUseDiceNum();
                    player.FillDice();
                    monster.FillDice();
                    EventDispatcher.PostEvent<string>(DiceEvents.DiceClear, this);

                    monsterRollLastTime = 0;
                    FightStat = FightStat.MonsterRoll;
                    break;
                case FightStat.MonsterRoll:
                    MonsterRoll();
                    break;
            }
        }
        #endregion
    }

}
