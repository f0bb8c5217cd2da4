/*
 * Runs the game-over screen, which offers a revival for 100 diamonds, an advert request, a
 * recharge shortcut and a restart from the main scene. OnAwake stores the last awakened instance
 * in a static field for GetInstance, caches the widgets and the player entity, wires the buttons
 * and closes FightWindow. OnEnable decides which buttons are usable from two per-instance
 * counters, each starting at 1, that Reborn lowers. Reborn returns to the main window when no
 * monster exists; otherwise it restores both fighters and reloads the fight scene. Restart resets
 * the player's base stats and maze position before loading the main scene.
 */
using Cloud;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Valmevia
{
    public class GameOverWindow : Window
    {
        public GameOverWindow()
        {

        }
        

        /// <summary>
        /// Returns null until some GameOverWindow has run OnAwake.
        /// </summary>
        public static GameOverWindow GetInstance()
        {

            return Instance;
        }

        protected override void OnAwake()
        {
            Instance = this;
            
            rebornTimes = 1;
            rebornwatchTimes = 1;
            reborn = transform.Find("Reborn").gameObject;
            restart = transform.Find("Restart").gameObject;
            gemstone = transform.Find("gemstone").gameObject;
            ad = transform.Find("AD").gameObject;

            diamondNum = gemstone.GetComponentInChildren<Text>();
            consume = reborn.GetComponentInChildren<Text>();

            wordsInTheBox = transform.Find("siwangdishikuang/Text2").GetComponent<Text>();
            reborn.GetComponent<Button>().onClick.AddListener(() =>
            {
                Reborn(BornMode.USEDIAMOND);
            });
                


            gemstone.GetComponent<Button>().onClick.AddListener(() =>
            {
                OpenRechargeWindow();
                
            });

            restart.GetComponent<Button>().onClick.AddListener(() =>
            {
               Restart();
            });

            // The day of the month is stored under DayTimeRec only when the key is missing; later
            // runs just read it back.
            if (PlayerPrefs.HasKey("DayTimeRec")) {
                daytimeRec = PlayerPrefs.GetInt("DayTimeRec");
            }
            else {
                daytimeRec = DateTime.Now.Day;
                PlayerPrefs.SetInt("DayTimeRec", daytimeRec);
            }
            ad.GetComponent<Button>().onClick.AddListener(() =>
            {
                WatchAD();
            });

            // The player is cached once here, and OnEnable and Reborn use this reference, so the
            // player entity must exist when the window first wakes.
            player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;

            WindowManager.Instance.CloseWindow(WindowID.FightWindow);

        }

        private void OnEnable()
        {
            // Every Reborn lowers rebornTimes, so after one revival of either kind the diamond
            // button is disabled the next time the window is shown.
            if (rebornTimes < 1)
            {
                reborn.GetComponent<Button>().interactable = false;
            }
            else
            {
                reborn.GetComponent<Button>().interactable = true;
            }
            // Only an advert revival lowers rebornwatchTimes; after one, the advert button is
            // disabled and the box text is replaced.
            if (rebornwatchTimes < 1)
            {
                ad.GetComponent<Button>().interactable = false;
                wordsInTheBox.text = "您已经观看过广告，并复活过了...";
            }
            else
            {
                ad.GetComponent<Button>().interactable = true;
            }

            // Matches the 100 diamonds that Reborn checks for and charges.
            consume.text = "100";

            diamondNum.text = player.Diamond.ToString();

            WindowManager.Instance.EventSystem.enabled = true;

        }
        private void WatchAD() {

            TestAndroidCall.GetInstance().OnShow_AD_RE_AAA();

        }
        private void Restart() {

            MonoSingleton<MainManager>.Instance.restart = true;
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            player.DisarmAllEquipment();

            // Equipment is removed before the base stats are reset from OpenDatabase and put back
            // on afterwards; CurrHP is then filled to the resulting Hp.
            player.Attribute.Hp = Convert.ToInt32(OpenDatabase.RoleAttributeData.hp);
            player.Attribute.Atk = Convert.ToInt32(OpenDatabase.RoleAttributeData.atk);
            player.Attribute.Anger = 0;
            player.EquipAllEquipment();
            player.CurrHP = player.Attribute.Hp;
            // mazeIndex moves back by mazeID - 1. Example: mazeIndex 12 with mazeID 5 becomes 8.
            MonoSingleton<MainManager>.Instance.mazeIndex -= Convert.ToInt32(MonoSingleton<MainManager>.Instance.MazeAttribute.mazeID) - 1;
            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Main.ToString());

        }

        public void OpenRechargeWindow()
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_enter");
            WindowManager.Instance.OpenWindow(WindowID.RechargeWindow);
        }


        /// <summary>
        /// The diamond mode needs at least 100 diamonds. The advert mode skips that check and
        /// spends one advert revival instead. Both modes restore the player's health and spend one
        /// general revival.
        /// </summary>
        public void Reborn(BornMode bornmode)
        {
            // 复活(0)，骰子数、血量、护盾值、骰子的状态的初始化
            //AD复活(1)，骰子数、血量、护盾值、骰子的状态的初始化
            Debug.Log("Click Reborn");

            // 检查钻石是否满足
            if (player.Diamond < 100 && bornmode==BornMode.USEDIAMOND) {
                // reborn失败
                return;
            }
            else {
                //观看AD
                if (bornmode == BornMode.WATCHAD) {
                    rebornwatchTimes--;
                }
            }
            player.CurrHP = player.Attribute.Hp;

            rebornTimes--;
            if (bornmode == BornMode.USEDIAMOND)
            {
                player.Diamond -= 100;
            }

            Monster monster = MonoSingleton<EntityManager>.Instance.FindEntity(EntityManager.monsterID) as Monster;
            // Without a monster, the screen switches back to the main window once the player's
            // health has been restored.
            if (monster == null)
            {
                //  杀死App后重生：没有战斗中的怪物，回到迷宫
                WindowManager.Instance.CloseWindow(WindowID.GameOverWindow);
                WindowManager.Instance.OpenWindow(WindowID.MainWindow);
                return;
            }

            // 关闭界面点击
            WindowManager.Instance.EventSystem.enabled = false;

            // Input stays off until something turns it back on, such as FightWindow.OnEnable. Both
            // sides lose their used dice and shields, and the monster is healed to full before it
            // is recreated and the fight scene reloaded.
            player.ClearUseDice();
            monster.ClearUseDice();
            player.shield = 0;
            monster.shield = 0;
            monster.CurrHP = monster.Attribute.Hp;

            // 更新战斗状态为重新可摇骰子状态
            MonoSingleton<FightManager>.Instance.FightStat = FightStat.None;

            MonoSingleton<EntityManager>.Instance.CreateMonster(EntityManager.monsterID);

            MonoSingleton<LevelManager>.Instance.ChangeScene(SceneId.Fight.ToString());

            // Refreshes the diamond count on the fight window registered with FightManager, after
            // the 100-diamond charge.
            MonoSingleton<FightManager>.Instance.fightWindow.UpdateDiamond(); 
        }

        private static GameOverWindow Instance;
        private static int daytimeRec;
        private int rebornTimes;
        private int rebornwatchTimes;
        private GameObject restart;
        private GameObject ad;
        private GameObject reborn;
        private GameObject gemstone;
        private Text consume;
        private Text diamondNum;
        private Text wordsInTheBox;
        private CharacterPlayer player;




    }

}
