/*
 * Drives the dice-battle screen. OnAwake finds its widgets under fixed child paths and registers
 * the window with FightManager, and OnEnable registers it with ConfigInterface. The window redraws
 * health, shield, anger, attack, roll and diamond displays from the player and monster entities
 * looked up in EntityManager. Open subscribes to dice and fight events and builds one clickable
 * icon for each player die; Close unsubscribes and clears the icons. Clicks on an icon, the
 * refresh button or the anger bar act only while FightManager.FightStat is PlayerRoll: they roll a
 * die, buy a fresh set of dice for diamonds, or fire the anger attack. After every hit, OnHurt
 * updates the bars and asks FightManager for the next round two seconds later.
 */
using Cloud;
using DICE;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Valmevia
{
    /// <summary>
    /// 战斗界面
    /// </summary>
    public class FightWindow : Window
    {
        #region 属性/接口

        /// <summary>
        /// 我方血量条
        /// </summary>
        private Slider playerHp;

        /// <summary>
        /// 我方减少的血量条
        /// </summary>
        private Slider playerHpO;

        /// <summary>
        /// 我方护盾条
        /// </summary>
        private Slider playerShield;

        /// <summary>
        /// 战斗核心UI
        /// 控制UI部分开启关闭
        /// </summary>
        [SerializeField]
        public GameObject vs;

        /// <summary>
        /// Set in the Inspector rather than found in OnAwake, and switched only by ShowTip and
        /// HideTip.
        /// </summary>
        [SerializeField]
        private GameObject tip;

        /// <summary>
        /// After UpdateHp this slider holds the health fraction minus the shield fraction, not the
        /// raw health fraction.
        /// </summary>
        public Slider PlayHp
        {
            get { return playerHp; }
        }


        /// <summary>
        /// 怪物血量条
        /// </summary>
        private Slider monsterHp;

        /// <summary>
        /// 怪物减少的血量条
        /// </summary>
        private Slider monsterHpO;

        /// <summary>
        /// 怪物护盾条
        /// </summary>
        private Slider monsterShield;


        /// <summary>
        /// 怪物攻击力
        /// </summary>
        private Text monsterAtkText;

        /// <summary>
        /// 玩家攻击力
        /// </summary>
        private Text playerAtkText;

        public Text PlayerAtkText
        {
            get { return playerAtkText; }
        }

        /// <summary>
        /// 怒气值
        /// </summary>
        private Slider anger;

        /// <summary>
        /// DiceTran
        /// </summary>
        private Transform diceTran;

        /// <summary>
        /// Dice资源
        /// </summary>
        private GameObject diceGo;

        /// <summary>
        /// 刷新
        /// </summary>
        private Image refresh;


        /// <summary>
        /// 玩家点数
        /// </summary>
        private Text playerRollText;

        /// <summary>
        /// 怪物点数
        /// </summary>
        private Text MonsterRollText;

        /// <summary>
        /// 点数动画
        /// </summary>
        private Vector3 playerRollTextScale;

        private Vector3 monsterRollTextScale;

        /// <summary>
        /// 玩家胜利的交互UI的Trnasform
        /// </summary>
        private Transform playerWin;

        /// <summary>
        /// 怪物胜利的UI的Transform
        /// </summary>
        private Transform monsterWin;

        /// <summary>
        /// Parent for floating damage numbers; showDamage puts them here when its ch argument is 1.
        /// </summary>
        private Transform monsterHurt;

        /// <summary>
        /// Parent for floating damage numbers for every ch value other than 1.
        /// </summary>
        private Transform playerHurt;

        /// <summary>
        /// 刷新所需花费的钻石
        /// </summary>
        private Text consume;

        /// <summary>
        /// 玩家攻击力缓存
        /// </summary>
        private int tempPlayerAtk;

        /// <summary>
        /// 怪物攻击力缓存
        /// </summary>
        private int tempMonsterAtk;

        /// <summary>
        /// 玩家是否在摇骰子
        /// </summary>
        private bool isRolling;

        /// <summary>
        /// Switched on by UpdateAnger when anger is exactly 100, and switched off only by
        /// DeathBlow.
        /// </summary>
        private GameObject angerFull;

        public GameObject Diamond
        {
            get { return diamond; }
        }

        /// <summary>
        /// Gemstone button; its child at index 1 carries the Text that shows the player's diamond
        /// count.
        /// </summary>
        private GameObject diamond;

        /// <summary>
        /// Icons made by AddDiceGo for the player's current dice. RollDice removes the clicked icon
        /// and ClearDiceGo empties the list, so it tracks the icons still on screen.
        /// </summary>
        private readonly List<DiceIcon> dicesGo = new List<DiceIcon>();

        #endregion

        /// <summary>
        /// Registers with FightManager before anything else so the manager can reach this window,
        /// then caches the widgets. Every Transform.Find path must exist, because a missing child
        /// makes the chained GetComponent or gameObject call throw a NullReferenceException.
        /// </summary>
        protected override void OnAwake()
        {
            MonoSingleton<FightManager>.Instance.fightWindow = this;

            // The DiceCell prefab is loaded once and kept inactive as a template; AddDiceGo
            // activates each clone it makes from it.
            if (diceGo == null)
            {
                diceGo = Singleton<ResourcesManager>.Instance.GetResource<GameObject>("DiceCell", "UI/UIWidget/DiceCell/");
                if (diceGo != null)
                {
                    diceGo.SetActive(false);
                }
            }

            //默认不再摇骰子状态
            isRolling = false;

            diceTran = transform.Find("Dice");
            refresh = transform.Find("refresh").GetComponent<Image>();

            playerRollText = transform.Find("RollNum/PlayerRoll").GetComponent<Text>();
            MonsterRollText = transform.Find("RollNum/MonsterRoll").GetComponent<Text>();
            playerRollTextScale = playerRollText.transform.localScale;
            monsterRollTextScale = MonsterRollText.transform.localScale;
 
            playerWin = transform.Find("PlayerWin");
            monsterWin = transform.Find("MonsterWin");

            playerHp = transform.Find("Top/PlayerHp").GetComponent<Slider>();
            monsterHp = transform.Find("Top/MonsterHp").GetComponent<Slider>();
            anger = transform.Find("Anger").GetComponent<Slider>();
            angerFull = transform.Find("Anger/Full").gameObject;

            playerHpO = transform.Find("Top/PlayerHp/PlayerHpO").GetComponent<Slider>();
            monsterHpO = transform.Find("Top/MonsterHp/MonsterHpO").GetComponent<Slider>();

            playerShield = transform.Find("Top/PlayerHp/PlayerShield").GetComponent<Slider>();
            monsterShield = transform.Find("Top/MonsterHp/MonsterShield").GetComponent<Slider>();

            vs = transform.Find("RollNum/VSIcon").gameObject;
            diamond = transform.Find("Top/gemstone").gameObject;
            diamond.GetComponent<Button>().onClick.AddListener(() =>
            {
                OpenRechargeWindow();
            });

            monsterAtkText = transform.Find("Top/MonsterHp/attack/Text").GetComponent<Text>();
            playerAtkText = transform.Find("Top/PlayerHp/attack/Text").GetComponent<Text>();

            monsterHurt = transform.Find("MonsterHurt");
            playerHurt = transform.Find("PlayerHurt");


            consume = transform.Find("refresh/Consume").GetComponent<Text>();


            // Both result panels start hidden, and OnFightWin shows one of them.
            HideWinTrans();

            #region 注册事件

            // These are assignments, so they replace any earlier onClick handler on the same
            // object instead of adding another one.
            EventTriggerListener.Get(refresh.gameObject).onClick = OnClickRefresh;
            EventTriggerListener.Get(anger.gameObject).onClick = DeathBlow;

            #endregion
        }

        /// <summary>
        /// Runs on every activation, so every display is refreshed from the entities here; the
        /// player entity must exist or the diamond line throws.
        /// </summary>
        private void OnEnable()
        {
            var player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            diamond.transform.GetChild(1).GetComponent<Text>().text = player.Diamond.ToString();

            MonoSingleton<ConfigInterface>.Instance.fightWindow = this;

            UpdateHp();

            // Matching the drain bars to the hp bars makes them start level with current health
            // instead of lagging from the last time the window was shown.
            playerHpO.value = playerHp.value;
            monsterHpO.value = monsterHp.value;

            UpdateFreshConsume();
            UpdateAnger();
            UpdateAtk();

            HideWinTrans();

            // Turns UI input back on after DeathBlow or GameOverWindow.Reborn switched it off.
            WindowManager.Instance.EventSystem.enabled = true;
        }

        private void Update()
        {

        }

        /// <summary>
        /// Subscribes before building the icons. ShowDice makes icons for the dice the player
        /// already holds, and OnDiceAdd adds one for each die announced afterwards.
        /// </summary>
        public override void Open(object[] args)
        {

            EventDispatcher.AddObserver<string>(this, DiceEvents.DiceAdd, OnDiceAdd);
            EventDispatcher.AddObserver<string>(this, DiceEvents.DiceRollNum, OnDiceRollNum);
            EventDispatcher.AddObserver<string>(this, FightEvents.FightWin, OnFightWin);
            EventDispatcher.AddObserver<string>(this, FightEvents.OnHurt, OnHurt);
            EventDispatcher.AddObserver<string>(this, DiceEvents.DiceClear, OnDiceClear);
            ShowDice();

            base.Open(args);
        }

        /// <summary>
        /// Removes the five subscriptions Open adds and clears the dice icons, so a later Open
        /// starts with an empty dicesGo.
        /// </summary>
        protected override void Close()
        {
            EventDispatcher.RemoveObserver<string>(this, DiceEvents.DiceAdd);
            EventDispatcher.RemoveObserver<string>(this, DiceEvents.DiceRollNum);
            EventDispatcher.RemoveObserver<string>(this, FightEvents.FightWin);
            EventDispatcher.RemoveObserver<string>(this, FightEvents.OnHurt);
            EventDispatcher.RemoveObserver<string>(this, DiceEvents.DiceClear);
            ClearDiceGo();
            base.Close();
        }

        public void HideWinTrans()
        {
            playerWin.gameObject.SetActive(false);
            monsterWin.gameObject.SetActive(false);
        }

        /// <summary>
        /// The event arguments are ignored; both roll numbers are simply blanked.
        /// </summary>
        private bool OnDiceClear(params object[] args)
        {
            playerRollText.text=string.Empty;
            MonsterRollText.text= string.Empty;
            return false;
        }

        /// <summary>
        /// args[0] and args[1] must be boxed ints for ch and the damage amount; a missing or
        /// differently typed argument throws on the cast. Each hit also hides the result panels and
        /// queues the next round through StartFight.
        /// </summary>
        private bool OnHurt(params object[] args)
        {
            HideWinTrans();
            int ch = (int)args[0];
            int num = (int)args[1];
            showDamage(ch, num);
            UpdateHp();
            UpdateAnger();
            StartCoroutine(StartFight());
            return false;
        }

        /// <summary>
        /// Waits two seconds of scaled game time before asking FightManager to start; disabling or
        /// destroying the window before then stops the coroutine, so no round is started.
        /// </summary>
        public IEnumerator StartFight()
        {

            yield return new WaitForSeconds(2.0f);
            MonoSingleton<FightManager>.Instance.StartFight();
        }

        /// <summary>
        /// Spawns a new GreenHp text on every call. With ch equal to 1 it goes under monsterHurt
        /// with UIHurtState.Left; any other ch puts it under playerHurt with UIHurtState.Right.
        /// </summary>
        public void showDamage(int ch, int num)
        {

            GameObject hurtText = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>("GreenHp", "UI/UIWidget/"));
            UIHurtState state = UIHurtState.Left;
            if (ch == 1)
            {
                hurtText.transform.SetParent(monsterHurt, false);

            }
            else
            {
                hurtText.transform.SetParent(playerHurt, false);
                state = UIHurtState.Right;
            }
            UIHurtText hurt = hurtText.GetComponent<UIHurtText>();
            // The completion callback is OnHurtAction, which does nothing.
            hurt.endAction = new Action(OnHurtAction);
            hurt.SetText(num, state);

        }

        private void OnHurtAction()
        {
        }

        /// <summary>
        /// 更新护盾值
        /// </summary>
        internal void UpdateShield()
        {
            // Must run right after the hp sliders are set from CurrHP. It copies each hp value
            // into the shield slider, then subtracts shield divided by max hp from the hp slider,
            // so calling it twice in a row shrinks the hp bar twice.
            var player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;

            float maxHp = player.Attribute.Hp;
            float shield = player.shield;

        
            // Example: a shield of 24 with max hp 120 gives 0.2. With the hp slider at 0.75, the
            // shield slider becomes 0.75 and the hp slider 0.55, which leaves the shield slider
            // 0.2 longer. Unity's Slider clamps to its range, so a shield larger than the
            // remaining health empties the hp bar.
            float value = (shield) / maxHp;
            playerShield.value = this.playerHp.value;
            this.playerHp.value -= value;
 

            var monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;

            maxHp = monster.Attribute.Hp;
            shield = monster.shield;

            value = (shield) / maxHp;
            monsterShield.value = this.monsterHp.value;
            this.monsterHp.value -= value;
        }

        /// <summary>
        /// 更新攻击力
        /// </summary>
        public void UpdateAtkDuringSkill()
        {
            //获得我方的ATK
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                playerAtkText.text = player.Attribute.Atk.ToString();
                // Colours each attack against the baseline cached by the last UpdateAtk: green if
                // higher, red if lower, white if unchanged. Example: a baseline of 20 and a
                // current attack of 25 shows 25 in green.
                if (player.Attribute.Atk > tempPlayerAtk)
                {
                    playerAtkText.color = new Color(0.0f, 1.0f, 0.0f);
                }
                else if (player.Attribute.Atk < tempPlayerAtk)
                {
                    playerAtkText.color = new Color(1.0f, 0.0f, 0.0f);
                }
                else
                {
                    playerAtkText.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }

            //获得怪物的ATK
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            if (monster != null)
            {
                monsterAtkText.text = monster.Attribute.Atk.ToString();
                if (monster.Attribute.Atk > tempMonsterAtk)
                {
                    monsterAtkText.color = new Color(0.0f, 1.0f, 0.0f);
                }
                else if (monster.Attribute.Atk < tempMonsterAtk)
                {
                    monsterAtkText.color = new Color(1.0f, 0.0f, 0.0f);
                }
                else
                {
                    monsterAtkText.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }
        }
        /// <summary>
        /// Refreshes the diamond counter after spending; GameOverWindow.Reborn also calls it
        /// through FightManager.fightWindow.
        /// </summary>
        public void UpdateDiamond()
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                diamond.transform.GetChild(1).GetComponent<Text>().text = player.Diamond.ToString();

            }
        
        }
        /// <summary>
        /// 更新刷新所需钻石
        /// </summary>
        public void UpdateFreshConsume()
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                // Shows FightManager.freshConsume, the price that OnClickRefresh charges and then
                // doubles. Nothing changes when the player entity is missing.
                consume.text = MonoSingleton<FightManager>.Instance.freshConsume.ToString();
            }
        }


        /// <summary>
        /// 更新攻击力
        /// </summary>
        public void UpdateAtk()
        {
            //获得我方的ATK
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                tempPlayerAtk = player.Attribute.Atk;
                playerAtkText.text = player.Attribute.Atk.ToString();
                playerAtkText.color = new Color(1.0f, 1.0f, 1.0f);
            }

            //获得怪物的ATK
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            if (monster != null)
            {
                tempMonsterAtk = monster.Attribute.Atk;
                monsterAtkText.text = monster.Attribute.Atk.ToString();
                monsterAtkText.color = new Color(1.0f, 1.0f, 1.0f);
            }
        }
       
        /// <summary>
        /// 初始化血量
        /// </summary>
        private void InitHpPlane()
        {
            // Gives the same fractions and labels as UpdateHp, including the shield adjustment,
            // but without starting the drain coroutines.
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                playerHp.value = (float)player.CurrHP / (float)player.Attribute.Hp;
                playerHp.GetComponentInChildren<Text>().text = player.CurrHP.ToString() + '/' + player.Attribute.Hp;
            }

            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            if (monster != null)
            {
                monsterHp.value = (float)monster.CurrHP / (float)monster.Attribute.Hp;
                monsterHp.GetComponentInChildren<Text>().text = monster.CurrHP.ToString() + '/' + monster.Attribute.Hp;
            }

            UpdateShield();
        }

        /// <summary>
        /// 更新血量值
        /// </summary>
        public void UpdateHp()
        {
            // Each bar is current health divided by max health, and its label reads current/max.
            // Example: CurrHP 30 of 120 gives 0.25 and 30/120. The '/' is a char, but it
            // concatenates as text because the left operand is already a string.
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                playerHp.value = (float)player.CurrHP / (float)player.Attribute.Hp;
                playerHp.GetComponentInChildren<Text>().text = player.CurrHP.ToString() + '/' + player.Attribute.Hp;
            }


            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            if (monster != null)
            {
                monsterHp.value = (float)monster.CurrHP / (float)monster.Attribute.Hp;
                monsterHp.GetComponentInChildren<Text>().text = monster.CurrHP.ToString() + '/' + monster.Attribute.Hp;
            }

            // UpdateShield takes the shield fraction out of the values just set, so it has to come
            // after them.
            UpdateShield();

            // StartCoroutine is only valid on an active object, so the drain animation is skipped
            // while the window is hidden. Started by name so BossBox can stop them.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine("ReduceMonsterHpO");
                StartCoroutine("ReducePlayerHpO");
            }
            
        }

        /// <summary>
        /// Drains the lagging bar toward the player's current health fraction in 50 equal steps,
        /// 0.02 s apart, about one second in total. Example: going from 0.8 to 0.3 makes each step
        /// 0.01. If the bar is already at or below the target, the loop does not run.
        /// </summary>
        public IEnumerator ReducePlayerHpO()
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;

            //目标值
            float playerTargetValue = (float)player.CurrHP / (float)player.Attribute.Hp;

            //通过差值计算出单位
            float unit = (playerHpO.value - playerTargetValue) / 50;

            while (playerHpO.value > playerTargetValue)
            {
                playerHpO.value -= unit;
                yield return new WaitForSeconds(0.02f);
            }

            // The last step can overshoot below the target. If that leaves the drain bar under the
            // hp bar, which already has the shield taken out, it is raised back up to it.
            if (playerHpO.value < playerHp.value)
            {
                playerHpO.value = playerHp.value;
            }
        }

        /// <summary>
        /// Uses the same 50-step drain and final snap as ReducePlayerHpO, applied to the monster's
        /// bars.
        /// </summary>
        public IEnumerator ReduceMonsterHpO()
        {
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            //目标值
            float monsterTargetValue = (float)monster.CurrHP / (float)monster.Attribute.Hp;
            //通过差值计算出单位
            float unit = (monsterHpO.value - monsterTargetValue) / 50;

            while (monsterHpO.value > monsterTargetValue)
            {
                monsterHpO.value -= unit;
                yield return new WaitForSeconds(0.02f);
            }

            if (monsterHpO.value < monsterHp.value)
            {
                monsterHpO.value = monsterHp.value;
            }
        }

        /// <summary>
        /// 更新怒气值
        /// </summary>
        public void UpdateAnger()
        {

            // Anger is divided by 100, so an anger of 60 fills 0.6 of the bar. The full marker is
            // switched on only at exactly 100 and is never switched off here.
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;

            if (player != null)
            {
                anger.value = (float)player.Attribute.Anger / 100f;
                if (player.Attribute.Anger == 100)
                {
                    angerFull.SetActive(true);
                }
            }
        }

        /// <summary>
        /// 战斗胜利
        /// </summary>
        /// <param name="args">
        /// 1:玩家胜利
        /// 其他：怪物胜利
        /// </param>
        /// <returns></returns>
        private bool OnFightWin(params object[] args)
        {
            // An empty argument list is ignored, and args[0] must be a boxed int. Either outcome
            // shows exactly one result panel and shakes the camera.
            if (args.Length == 0) { return false; }
            int winner = (int)args[0];
            if (winner == 1)
            {
                playerWin.gameObject.SetActive(true);
                monsterWin.gameObject.SetActive(false);
                CameraShock.Instance.shock();
            }
            else
            {
                playerWin.gameObject.SetActive(false);
                monsterWin.gameObject.SetActive(true);
                CameraShock.Instance.shock();
            }
            return false;
        }

        /// <summary>
        /// 添加骰子Go
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool OnDiceAdd(params object[] args)
        {

            // args[0] must be a Dice. A null die is skipped here, and AddDiceGo also ignores null.
            if (args.Length == 0)
            {
                return false;
            }
            Dice dice = (Dice)args[0];
            if (dice != null)
            {
                AddDiceGo(dice);
            }

            return false;
        }

        /// <summary>
        /// 更新摇大小
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool OnDiceRollNum(params object[] args)
        {

            // The event arguments are ignored; the numbers are reread from the entities.
            UpdateRollNum();
            return false;
        }

        /// <summary>
        /// 更新摇骰子数
        /// </summary>
        public void UpdateRollNum()
        {
            // Shows the base roll with the extra amount as a signed suffix: RollNum 4 with +3
            // shows 4 + 3, with -2 shows 4 - 2, and with 0 shows just 4. Negative extras are
            // negated so the minus sign appears only once.
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                if (player.AditionalRollNum > 0)
                {
                    playerRollText.text = player.RollNum + " + " + player.AditionalRollNum;
                }
                else if (player.AditionalRollNum < 0)
                {
                    playerRollText.text = player.RollNum + " - " + (-player.AditionalRollNum);
                }
                else
                {
                    playerRollText.text = player.RollNum.ToString();
                }
            }

            //怪物的Ditionla值
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;



            if (monster != null)
            {
                if (monster.AditionalRollNum > 0)
                {
                    MonsterRollText.text = monster.RollNum + " + " + monster.AditionalRollNum;
                }
                else if (monster.AditionalRollNum < 0)
                {
                    MonsterRollText.text = monster.RollNum + " - " + (-monster.AditionalRollNum);
                }
                else
                {
                    MonsterRollText.text = monster.RollNum.ToString();
                }
            }
        }

        /// <summary>
        /// 显示骰子
        /// </summary>
        private void ShowDice()
        {
            // Creates an icon for every die the player holds when the window opens; with no player
            // entity, no icons are made.
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                List<Dice> dices = player.GetAllDice();
                for (int i = 0; i < dices.Count; i++)
                {
                    AddDiceGo(dices[i]);
                }
            }
        }

        /// <summary>
        /// 添加骰子白色底
        /// </summary>
        /// <param name="dice"></param>
        private void AddDiceGo(Dice dice)
        {
            // Both the template and the die must be present; otherwise it logs a message and adds
            // nothing.
            if (diceGo == null)
            {
                Debuger.Log("资源DiceGo为null");
                return;
            }
            if (dice == null)
            {
                Debuger.Log("dice is null");
                return;
            }
            GameObject go = GameObject.Instantiate(diceGo);
            DiceIcon diceIcon = go.AddComponent<DiceIcon>();

            go.SetActive(true);
            // SetParent with false keeps the prefab's local layout instead of preserving its world
            // position.
            diceIcon.transform.SetParent(diceTran, false);

            // Names follow the form dice_<Num>_<skill type name or Null>; RollDice splits the name
            // on '_' and logs the second part.
            if (dice.Skill == null)
            {
                diceIcon.name = "dice_" + dice.Num + "_Null";
            }
            else
            {
                diceIcon.name = "dice_" + dice.Num + "_" + dice.Skill.GetType().ToString();
            }

            diceIcon.SetDice(dice);

            // Tracked so that ClearDiceGo and RollDice can remove the icon later.
            dicesGo.Add(diceIcon);

            EventTriggerListener.Get(go).onClick = RollDice;
        }

        /// <summary>
        /// 点击骰子刷新按钮
        /// </summary>
        /// <param name="go"></param>
        private void OnClickRefresh(GameObject go)
        {
            // Refreshing is only accepted while the player is choosing a die to roll.
            if (MonoSingleton<FightManager>.Instance.FightStat != FightStat.PlayerRoll)
            {
                return;
            }
            Debug.Log("OnClickRefresh");


            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                // The price is charged only when the player can afford it, and the old icons are
                // cleared before the player's dice are refreshed.
                if (player.Diamond >=
                MonoSingleton<FightManager>.Instance.freshConsume

                )
                {
                    //骰子清除
                    ClearDiceGo();
                    //花费钻石
                    player.RefreshDice();
                    player.Diamond -= MonoSingleton<FightManager>.Instance.freshConsume;
                    UpdateDiamond();
                    //下次刷新的
                    if (MonoSingleton<FightManager>.Instance.freshConsume * 2 <= MonoSingleton<ConfigInterface>.Instance.maxFreshValue)
                    {
                        // The price doubles after each paid refresh while the doubled value stays
                        // within ConfigInterface.maxFreshValue, and then it stays fixed. Example:
                        // starting at 10 with a limit of 50 gives 10, 20, 40, then 40 again,
                        // because 80 exceeds 50.
                        MonoSingleton<FightManager>.Instance.freshConsume += MonoSingleton<FightManager>.Instance.freshConsume;
                        UpdateFreshConsume();
                    }
                }
            }
        }

        /// <summary>
        /// 摇骰子
        /// </summary>
        /// <param name="go"></param>
        private void RollDice(GameObject go)
        {
            // Guarded by FightStat and isRolling, so a second click during the 0.3 s roll is
            // ignored.
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (MonoSingleton<FightManager>.Instance.FightStat != FightStat.PlayerRoll)
            {
                return;
            }

            //正在摇骰子,直接退出
            if (isRolling)
            {
                return;
            }
            isRolling = true;
            // If the player already has at least one used die, this roll is the last one allowed.
            // FightStat becomes None, which the roll, refresh and anger handlers all reject.
            if (player.GetAllUseDice().Count >= 1)
            {
                MonoSingleton<FightManager>.Instance.FightStat = FightStat.None;
            }
            // AddDiceGo builds icon names as dice_<Num>_..., so strs[1] is the die's Num.
            string[] strs = go.name.Split('_');
            if (strs.Length < 2)
            {
                Debuger.Log("字符串不正确");
                return;
            }
            Debuger.Log(strs[1]);
            DiceIcon diceIcon = go.GetComponent<DiceIcon>();

            if (diceIcon != null)
            {
                // StartCoroutine runs IRollDice up to its first yield at once, so the roll
                // animation starts before the icon is cleared; the die itself is read from the
                // icon 0.3 s later.
                StartCoroutine(IRollDice(diceIcon));

                diceIcon.Clear();
                dicesGo.Remove(diceIcon);

            }

        }

        /// <summary>
        /// 摇骰子
        /// </summary>
        /// <param name="diceIcon"></param>
        /// <returns></returns>
        private IEnumerator IRollDice(DiceIcon diceIcon)
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                player.PlayerCtrl.Roll();
                yield return new WaitForSeconds(0.3f);
                player.RollDice(diceIcon.GetDice());
            }
            // Reset whether or not the player exists, which lets RollDice accept clicks again.
            isRolling = false;
        }

        /// <summary>
        /// 清除骰子Go
        /// </summary>
        private void ClearDiceGo()
        {
            // Unity's overloaded null check also skips icons whose objects have already been
            // destroyed.
            for (int i = 0; i < dicesGo.Count; i++)
            {
                if (dicesGo[i] != null)
                {
                    dicesGo[i].Clear();
                }
            }
            dicesGo.Clear();
        }



        /// <summary>
        /// Fires only with anger at exactly 100, both entities present and FightStat at PlayerRoll.
        /// It spends all the anger, blocks the whole UI through the EventSystem and clears both
        /// sides' used dice and the dice icons. Then it hands the timed hit to IDeathBlow.
        /// </summary>
        private void DeathBlow(GameObject go)
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;


            if (player != null && monster != null)
            {

                if (player.Attribute.Anger == 100)
                {

                    if (MonoSingleton<FightManager>.Instance.FightStat != FightStat.PlayerRoll)
                    {
                        return;
                    }

                    // Leaving PlayerRoll makes the roll and refresh handlers return early while
                    // the attack plays.
                    MonoSingleton<FightManager>.Instance.FightStat = FightStat.None;
                    MonoSingleton<SoundManager>.Instance.PlayAudio("SE/ult");

                    WindowManager.Instance.EventSystem.enabled = false;
                    angerFull.SetActive(false);
                    ClearDiceGo();
                    player.Attribute.Anger = 0;
                    UpdateAnger();
                    player.ClearUseDice();
                    monster.ClearUseDice();
                    player.PlayerCtrl.Roll();
                    monster.PlayDiceEffect("kill_001");
                  
                    // Started by name, so it can also be stopped by name.
                    StartCoroutine("IDeathBlow");


                }
                else
                {
                    Debug.Log("怒气不足");
                }
            }
            else
            {
                Debug.Log("Charactor is null");
            }
        }



        /// <summary>
        /// Timeline: after 1 s come the hit sound, the strike and a camera shake. 0.3 s later the
        /// monster takes twice the player's attack, passed as a negative value (an attack of 15
        /// gives Onhurt(-30)). 2 s after that, if the monster survived, the player gets new dice
        /// and input is turned back on.
        /// </summary>
        private IEnumerator IDeathBlow()
        {
            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
          
            yield return new WaitForSeconds(1);

            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/ult_hit");

            monster.Strike();
            CameraShock.Instance.shock();
            yield return new WaitForSeconds(0.3f);
            monster.Onhurt(-(player.Attribute.Atk) * 2);
            yield return new WaitForSeconds(2);
            // On a kill the coroutine ends here, so the dice are not refreshed and UI input stays
            // off.
            if (monster.CurrHP == 0)
            {
                yield break;
            }
            player.RefreshDice();
            WindowManager.Instance.EventSystem.enabled = true;


        }

        /// <summary>
        /// Plays the button sound and opens the recharge window; the gemstone button is wired to it
        /// in OnAwake.
        /// </summary>
        public void OpenRechargeWindow()
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_enter");
            WindowManager.Instance.OpenWindow(WindowID.RechargeWindow);
        }

        public void ButtonTest()
        {
            Debug.Log("press Button");
        }
        public void ShowTip()
        {
            tip.SetActive(true);
        }
        public void HideTip()
        {
            tip.SetActive(false);
        }

        public void ScaleRollText(int win)
        {
        }
    }


}
