/*
 * Builds the player character from saved PlayerPrefs values, falling back to the role attribute
 * table, and reattaches four equipment slots from saved "index,level" strings. It then drives the
 * player's half of a fight. RollDice moves a die from the hand into dicesUse, fires passive events
 * and places the first and second dice on two scene anchors. Attack and its tween callbacks end in
 * FightManager.Settle. Onhurt runs damage through the shield, and AddAnger caps anger at 100.
 * Diamond, items and the equipment strings are written back to PlayerPrefs, so the next
 * constructor call resumes from them.
 */
using System.Collections.Generic;
using Cloud;
using UnityEngine;
using System;
using Core.Event;
using System.Linq;
using DG.Tweening;


namespace Valmevia
{
    public class CharacterPlayer : Character {

        #region 变量
        /// <summary>
        /// Four counters indexed by an equipment row's part value; AddEquipment increments one per
        /// item gained.
        /// </summary>
        public int[] hasNew;
        /// <summary>
        /// Rebuilt around AddAnger just before each Invoke in RollDice and Onhurt, so it never
        /// holds any other target.
        /// </summary>
        private AddAngerEventDelegate AddAngerEvent;
        private GameObject playerModel;
        /// <summary>
        /// Slot 0 is weapon, 1 head, 2 body and 3 book, following the constructor; a slot whose
        /// role default is "0" is left null.
        /// </summary>
        private Equipment[] equipments = new Equipment[4];
       
        private string[] skillStr;
        /// <summary>
        /// Pipe-terminated list of "index,level" entries padded to four and three digits, built by
        /// AddEquipment, for example "0012,003|0005,001|".
        /// </summary>
        private string playerItems = string.Empty;
        
        private Transform dice_1;
        private int diamond;
        private Transform dice_2;
        public bool IsAction = true;
        #endregion

        #region 属性
        public List<Dice> DicesUse => dicesUse;
        public Equipment[] Equipments
        {
            get { return equipments; }
            set { equipments = value; }
        }
        /// <summary>
        /// Every assignment writes and flushes the "diamond" key at once, so a changed balance
        /// survives a crash without waiting for ExitGame.
        /// </summary>
        public int Diamond
        {
            get
            {
                return diamond;
            }
            set
            {
                diamond = value;
                PlayerPrefs.SetInt("diamond", diamond);
                PlayerPrefs.Save();
            }
        }


        /// <summary>
        /// Looked up by scene name on first use and cached; CreateView also assigns both anchors
        /// directly.
        /// </summary>
        private Transform Dice_1
        {
            get { return dice_1 ?? (dice_1 = GameObject.Find("PlayerRoll_1").transform); }
        }

        private Transform Dice_2
        {
            get { return dice_2 ?? (dice_2 = GameObject.Find("PlayerRoll_2").transform); }
        }

        #endregion

        #region 构造方法
        /// <summary>
        /// Anger, attack, HP and diamonds each come from PlayerPrefs when saved, otherwise from
        /// RoleAttributeData. Equipment is restored next, and currHp last, so a first launch starts
        /// at the HP reached after default equipment has been applied by Equip.
        /// </summary>
        public CharacterPlayer()
        {
            #region 初始化
            if (!PlayerPrefs.HasKey("playerItems")) {
                playerItems = string.Empty;
            }
            else {
                playerItems = PlayerPrefs.GetString("playerItems");
            }
            //怒气值判断
            if (!PlayerPrefs.HasKey("anger"))    Attribute.Anger = 0;
            else Attribute.Anger = PlayerPrefs.GetInt("anger");
            //攻击力判断
            if (!PlayerPrefs.HasKey("atk"))    Attribute.Atk = Convert.ToInt32(OpenDatabase.RoleAttributeData.atk);
            else Attribute.Atk = PlayerPrefs.GetInt("atk");
            //生命值判断
            if (!PlayerPrefs.HasKey("hp")) Attribute.Hp = Convert.ToInt32(OpenDatabase.RoleAttributeData.hp);
            else Attribute.Hp = PlayerPrefs.GetInt("hp");
            //钻石数量
            if (!PlayerPrefs.HasKey("diamond"))    diamond = Convert.ToInt32(OpenDatabase.RoleAttributeData.diamond);
            else diamond = PlayerPrefs.GetInt("diamond");
            //是否有新装备
            hasNew = new int[4];
            #endregion
            // Marks this character as the player; Monster sets 1.
            type = 0;
            Debug.Log("recover equipment");
            //武器恢复
            if (OpenDatabase.RoleAttributeData.weapon == "0") {
                equipments[0] = null;
            }
            else {
                //武器文件存在
                if (PlayerPrefs.HasKey("weapon"))
                {
                    // The saved value is "index,level" with a 1-based row index, so "12,3" builds
                    // EquipmentData[11] at level 3.
                    string s = PlayerPrefs.GetString("weapon");
                    int index = Convert.ToInt32(s.Split(',')[0]);
                    int level = Convert.ToInt32(s.Split(',')[1]);
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[index - 1], level);

                    // When a saved "atk" exists the weapon is attached with EquipWithoutAttribute
                    // instead of Equip, so its stats are not added again on top of the restored
                    // value.
                    if (PlayerPrefs.HasKey("atk")) {
                        e.EquipWithoutAttribute(this);
                    }
                    else {
                        e.Equip(this);
                    }
                }
                //武器文件不存在 
                else {
                    // Nothing saved yet: the role's default row is equipped with Equip, which
                    // applies its attributes.
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[Convert.ToInt32(OpenDatabase.RoleAttributeData.weapon) - 1]);
                    e.Equip(this);
                    // Saving "index,1" makes the next launch take the saved-string branch above.
                    PlayerPrefs.SetString("weapon", OpenDatabase.RoleAttributeData.weapon + ",1");
                }
            }
            //头部
            if (OpenDatabase.RoleAttributeData.head == "0") {
                equipments[1] = null;
            }
            else {
                //头部文件存在
                if (PlayerPrefs.HasKey("head")) {
                    string s = PlayerPrefs.GetString("head");
                    int index = Convert.ToInt32(s.Split(',')[0]);
                    int level = Convert.ToInt32(s.Split(',')[1]);
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[index - 1], level);

                    // Head and body test the "hp" key, while weapon and book test "atk".
                    if (PlayerPrefs.HasKey("hp")) {
                        e.EquipWithoutAttribute(this);
                    }
                    else {
                        e.Equip(this);
                    }
                }
                //头部文件不存在
                else {
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[Convert.ToInt32(OpenDatabase.RoleAttributeData.head) - 1]);
                    e.Equip(this);

                    PlayerPrefs.SetString("head", OpenDatabase.RoleAttributeData.head + ",1");
                }
            }
            //身体
            if (OpenDatabase.RoleAttributeData.body == "0") {
                equipments[2] = null;
            }
            else {
                //身体文件存在
                if (PlayerPrefs.HasKey("body")) {
                    string s = PlayerPrefs.GetString("body");
                    int index = Convert.ToInt32(s.Split(',')[0]);
                    int level = Convert.ToInt32(s.Split(',')[1]);
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[index - 1], level);

                    if (PlayerPrefs.HasKey("hp")) {
                        e.EquipWithoutAttribute(this);
                    }
                    else {
                        e.Equip(this);
                    }
                }
                //身体文件不存在
                else {
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[Convert.ToInt32(OpenDatabase.RoleAttributeData.body) - 1]);
                    e.Equip(this);

                    PlayerPrefs.SetString("body", OpenDatabase.RoleAttributeData.body + ",1");
                }
            }
            //书技能
            if (OpenDatabase.RoleAttributeData.book == "0") {
                equipments[3] = null;
            }
            else {
                //书文件存在
                if (PlayerPrefs.HasKey("book")) {
                    string s = PlayerPrefs.GetString("book");
                    int index = Convert.ToInt32(s.Split(',')[0]);
                    int level = Convert.ToInt32(s.Split(',')[1]);
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[index - 1], level);
                    // Same rule as the weapon: a saved "atk" means the book is attached without
                    // reapplying attributes.
                    if (PlayerPrefs.HasKey("atk")) {
                        e.EquipWithoutAttribute(this);
                    }
                    else {
                        e.Equip(this);
                    }
                }
                //不存在
                else {
                    Equipment e = new Equipment(OpenDatabase.EquipmentData[Convert.ToInt32(OpenDatabase.RoleAttributeData.book) - 1]);
                    e.Equip(this);
                    PlayerPrefs.SetString("book", OpenDatabase.RoleAttributeData.book + ",1");
                }
            }

            //恢复HP值
            if(!PlayerPrefs.HasKey("currHp")) CurrHP = Attribute.Hp;
            else CurrHP = PlayerPrefs.GetInt("currHp");

        }
        #endregion
        
        #region 方法函数

        #region 静态资源
        /// <summary>
        /// Reuses a scene object named "Player" if one exists, otherwise creates it at x = 3. The
        /// model is then instantiated under it, and a PlayerController is added before Idle and the
        /// base view setup run.
        /// </summary>
        public override void CreateView()
        {
            entityRoot = GameObject.Find("Player");
            if (entityRoot == null)
            {
                entityRoot = new GameObject();
                entityRoot.name = "Player";
                entityRoot.transform.position = new Vector3(3, 0, 0);
            }
             playerModel = ResourcesManager.Instance.GetResource<GameObject>("Player", "Art/Player/");

            if (playerModel != null)
            {
                playerModel = GameObject.Instantiate<GameObject>(playerModel);
                // Passing false keeps the prefab's local offset relative to the root instead of
                // its world position.
                playerModel.transform.SetParent(EntityTransform, false);
                playerController = playerModel.AddComponent<PlayerController>();
            }
            playerController.Idle();
            // Assigns the anchors directly, replacing any value the lazy properties cached
            // earlier.
            dice_1 = GameObject.Find("PlayerRoll_1").transform;
            dice_2 = GameObject.Find("PlayerRoll_2").transform;
            base.CreateView();
        }
        /// <summary>
        /// Skills come from the book slot's skillMould. Each of the first four comma-separated
        /// entries must parse as a skillEnum name whose text also resolves through Type.GetType to
        /// a Skill type with a constructor taking this character. Index 0 stays null.
        /// </summary>
        public override void SetSkills() {
            //被动技能字符串数组
            skillStr = equipments[3].skillMould.Split(',');

            //五个字符串，一个主动技能，四个被动技能
            skills = new Skill[] {
                null,
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[0]).ToString()),this),
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[1]).ToString()),this),
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[2]).ToString()),this),
                (Skill)Activator.CreateInstance(Type.GetType(Enum.Parse(typeof(skillEnum), skillStr[3]).ToString()),this),
            };
        }
        #endregion

        #region 骰子相关
        /// <summary>
        /// Counts the dice already rolled this turn, not the dice left in hand.
        /// </summary>
        public int getDiceUseNum() {
            return dicesUse.Count;
        }
        /// <summary>
        /// Plays the throw sound, takes the die out of the hand, draws its RollNum from its face
        /// count and adds it to dicesUse. It then raises face-specific passive events and adds the
        /// roll to the totals. The first die rolled lands on anchor 1 and only shows its number;
        /// any later die lands on anchor 2 and finishes through OnRollComplete. Each call also
        /// grants 4 anger.
        /// </summary>
        public override void RollDice(Dice dice, Action action = null)
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/throw", false);
            #region 掷骰子渲染效果
            if (dice != null)
            {
                //添加骰子Debuger
                if (dice.Skill != null)
                {
                    Debuger.Log(dice.Skill.GetType().Name);
                }
                //骰子额渲染
                dices.Remove(dice);
                // RollNum is drawn by face count (Num), then the passives see the die in dicesUse
                // before it is added to the player's totals and the roll animation shows it.
                dice.RollNum = MonoSingleton<DiceManager>.Instance.GetRollNum(dice.Num);
                dicesUse.Add(dice);
                //主动被动技能触发
                switch (dice.Num)
                {
                    // Only 6-, 10- and 20-face dice raise a passive event; other face counts fall
                    // through silently.
                    case 6:
                        MonoSingleton<PassiveSkill>.Instance.InvokeSixDiceEvent();
                        break;
                    case 10:
                        MonoSingleton<PassiveSkill>.Instance.InvokeTenDiceEvent();
                        break;
                    case 20:
                        MonoSingleton<PassiveSkill>.Instance.InvokeTwentyDiceEvent();
                        break;
                }
                // Applied after the passive events, so any effect they attach to the die is
                // already in place.
                AddRollNum(dice.RollNum);//生命值，攻击力[这里攻击力用作显示冗余]
            }
            #endregion
            EventDispatcher.PostEvent(DiceEvents.DiceRollNum);

            // With one die used this is the opening throw; otherwise the second die is placed and
            // compared with the first.
            if (dicesUse.Count == 1)
            {
                dice.CreateView(Dice_1);
                dice.Roll(OnShowDiceNum);
                MonoSingleton<FightManager>.Instance.StartCoroutine(MonoSingleton<FightManager>.Instance.PlayDiceLandEffect(Dice_1));
            }
            else
            {
                // Compares face counts, not rolled values: a d6 and a d6 count as the same even
                // when they show 2 and 5.
                var sameDiceNum = dicesUse[0].Num == dicesUse[1].Num;
                if (sameDiceNum)
                {
                    MonoSingleton<PassiveSkill>.Instance.InvokeSameDiceEvent();
                }
                dice.CreateView(Dice_2);
                dice.Roll(OnRollComplete);
                MonoSingleton<FightManager>.Instance.StartCoroutine(MonoSingleton<FightManager>.Instance.PlayDiceLandEffect(Dice_2));
            }

            //被动技能，主动技能
            AddAngerEvent = new AddAngerEventDelegate(AddAnger);
            // Every throw adds 4 anger, so two throws add 8 before any hit is taken.
            AddAngerEvent.Invoke(4);

        }

        /// <summary>
        /// Roll callback for the first die: reveals its number and nothing more.
        /// </summary>
        private void OnShowDiceNum()
        {
            dicesUse[0].ShowNum();
        }

        /// <summary>
        /// Roll callback for the second die: reveals it and only then asks FightManager to use the
        /// skill, so skills wait for both animations.
        /// </summary>
        private void OnRollComplete()
        {
            dicesUse[1].ShowNum();
            MonoSingleton<FightManager>.Instance.UseSkill();
        }

        /// <summary>
        /// Tops the hand up to five dice, posting DiceAdd with each new die so the UI can add it.
        /// </summary>
        public override void FillDice()
        {
            while (dices.Count < 5)
            {
                Dice dice = AddDice();
                EventDispatcher.PostEvent(DiceEvents.DiceAdd, null, dice);
            }
        }
        /// <summary>
        /// Discards the whole hand, so all five dice are new afterwards.
        /// </summary>
        public override void RefreshDice()
        {
            dices.Clear();
            FillDice();
        }
        #endregion

        #region 玩家控制方法
        /// <summary>
        /// Destroys only the instantiated model; the "Player" root stays in the scene for the next
        /// CreateView.
        /// </summary>
        public override void ReleaseView()
        {
            if (playerModel != null)
            {
                GameObject.Destroy(playerModel);
            }
            base.ReleaseView();
        }
        /// <summary>
        /// Plays the attack animation and sends every used die into its attack. Only the die at
        /// index 1 gets CompleteAttack, so the rest of the sequence is driven by the second die
        /// alone.
        /// </summary>
        public override void Attack(Character ch)
        {
            playerController.Attack();
            for (int i = 0; i < dicesUse.Count; i++)
            {
                if (i == 1)
                {
                    dicesUse[i].Attack(CompleteAttack);
                }
                else
                {
                    dicesUse[i].Attack(null);
                }
            }
        }
        /// <summary>
        /// Slides every used die to local x = -3 over 0.5 s. Only the second die's tween eases with
        /// OutQuart and calls CompleteMoveAttack, which ends the round through Settle.
        /// </summary>
        private void CompleteAttack()
        {
            for (int i = 0; i < dicesUse.Count; i++)
            {
                if (i == 1)
                {
                    dicesUse[i].rootGo.transform.DOLocalMoveX(-3, 0.5f).SetEase(Ease.OutQuart)
                        .OnComplete(CompleteMoveAttack);
                }
                else
                {
                    dicesUse[i].rootGo.transform.DOLocalMoveX(-3, 0.5f);
                }
            }
        }
        private void CompleteMoveAttack()
        {
            MonoSingleton<FightManager>.Instance.Settle();
        }

        /// <summary>
        /// Damage arrives as a negative number and is soaked by the shield first. With shield 5 and
        /// num -8, shield + num is -3, so the shield drops to 0 and HP loses 3. With shield 10 and
        /// num -8 the shield keeps 2 and HP is unchanged. HP is floored at 0.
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
            if(CurrHP <= 0)
            {
                CurrHP = 0;
            }
            //怒气++
            AddAngerEvent = new AddAngerEventDelegate(AddAnger);
            // Taking a hit grants 12 anger regardless of how much the shield absorbed.
            AddAngerEvent.Invoke(12);
            // Sends 1 to tag the player as the target, plus the raw damage before shield
            // absorption.
            EventDispatcher.PostEvent(FightEvents.OnHurt, null, 1, minattack);
        }

        /// <summary>
        /// Returns the instance so the caller can schedule its removal, as AddAnger does through
        /// FightManager.DestroyEffect.
        /// </summary>
        public override GameObject PlayDiceEffect(string effectName)
        {
            GameObject _effect = GameObject.Instantiate<GameObject>(ResourcesManager.Instance.GetResource<GameObject>(effectName, "Art/Effect/skill/"));
            // 改变父物体，相对坐标不变
            _effect.transform.SetParent(entityRoot.transform, false);
            //水平颠倒，相对坐标x轴朝向相反
            _effect.transform.localScale = new Vector3(-1, 1, 1);
            return _effect;
        }
        
        
        public void Strike()
        {
            playerController.Strike();
        }

        #endregion

        #region 玩家逻辑功能
        /// <summary>
        /// Adds only while anger is below 100 and then clamps. From 98, adding 12 gives 110, which
        /// becomes 100; at exactly 100 nothing is added. The anger UI is refreshed on every call.
        /// </summary>
        public void AddAnger(int anger)
        {
            if (Attribute.Anger < 100)
            {
                Attribute.Anger += anger;
            }

            if (Attribute.Anger > 100)
            {
                Attribute.Anger = 100;
            }
            
            // Each anger gain spawns the kill_002 effect on the player and hands it to
            // FightManager to remove.
            MonoSingleton<FightManager>.Instance.DestroyEffect(PlayDiceEffect("kill_002"));
            MonoSingleton<FightManager>.Instance.fightWindow.UpdateAnger();
        }
        public void DeathBlow()
        {
            
        }
        /// <summary>
        /// Setting writes the "playerItems" key but does not call PlayerPrefs.Save; that flush
        /// happens elsewhere, such as on exit.
        /// </summary>
        public string items
        {
            get { return playerItems; }
            set
            {
                playerItems = value;
                PlayerPrefs.SetString("playerItems", playerItems);
            }
        }

        /// <summary>
        /// 得到新装备
        /// </summary>
        /// <param name="index"></param>
        public void AddEquipment(string index,string level) {
            // The part is read from the unpadded 1-based index before padding. For index "12" and
            // level "3" the entry "0012,003|" is appended and hasNew for that part goes up by one.
            int type = Convert.ToInt32(OpenDatabase.EquipmentData[Convert.ToInt32(index)-1].part);
            index = index.PadLeft(4,'0');
            level= level.PadLeft(3, '0');

            index = index+','+level;
            items = items + index+'|';
            hasNew[type]++;
        }
        /// <summary>
        /// Walks all four slots in slot order; EquipAllEquipment below does the same with Equip.
        /// </summary>
        public void DisarmAllEquipment() {
            for (int i = 0; i < 4; i++) {
                equipments[i].Disarm(this);
            }
        }
        public void EquipAllEquipment()
        {
            for (int i = 0; i < 4; i++)
            {
                equipments[i].Equip(this);
            }
        }
        public void SaveEquipment() {
           
        }
        public void LoadEquipment() {
            
        }
        #endregion
        
        #endregion
        
        
    }

}
