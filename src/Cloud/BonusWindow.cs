/*
 * Runs a six-tier dice bonus game. Each tier picks a random target range for the sum of two dice.
 * A hit shows a random equipment piece of that tier's quality and part that the player can take or
 * build on, and a miss offers a diamond-priced retry. OnEnable resets the run and rolls each
 * tier's part, GetNewRange sets the target for the current quality, RollDice settles each throw
 * and switches among the RollDice, Success and OneMore panels, and OnClickNext moves to the next
 * tier through UpdateQuality. The fields quality, total, range and partArray carry the run's state
 * between these steps, while FixedUpdate animates the slider toward total.
 */
using DG.Tweening;
using Valmevia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Cloud
{
    /// <summary>
    /// UI window whose panels and widgets are located by fixed child paths in OnAwake; a path that
    /// no longer matches makes Find return null and the following member access throw.
    /// </summary>
    public class BonusWindow : Window
    {
        private GameObject _get;
        private GameObject exit;
        private Button next;
        private Button start;
        private Button goon;
        private Text dice1Text;
        private Text dice2Text;
        private Slider rollNum;
        private Transform textNum1;
        private Transform textNum2;
        /// <summary>
        /// Face values of the two dice from the latest throw, each 1 to 6.
        /// </summary>
        private int dice1Num;
        private int dice2Num;
        /// <summary>
        /// Running dice sum for the current attempt; GetNewRange resets it to 0 and FixedUpdate
        /// moves the slider toward it.
        /// </summary>
        private int total;
        /// <summary>
        /// Inclusive target sum for the current tier, with x as the low bound and y as the high
        /// bound; both are whole numbers stored as floats.
        /// </summary>
        private Vector2 range;
        /// <summary>
        /// Current tier, from 1 to 6; quality - 1 indexes the per-box arrays, partArray, and the
        /// effect shown on a hit.
        /// </summary>
        private int quality;
        private GameObject oneMorePlane;
        private GameObject rollDicePlane;
        private GameObject successPlane;
        /// <summary>
        /// These six-element arrays hold one entry per tier box, in Box_1 to Box_6 order.
        /// </summary>
        private GameObject[] boxes;
        private GameObject[] parts;
        private Image[] boxesBottom;
        private GameObject[] lights;
        private GameObject[] effects;
        private Animator[] shakes;
        /// <summary>
        /// Part id, from 0 to 3, rolled for each tier; it picks the box icon, filters the equipment
        /// drawn, and indexes player.Equipments for the comparison item.
        /// </summary>
        private int[] partArray;
        private ParticleSystem fire;
        private Text goonPrice;
        private Text diamondNumber;
        private Button diamond;
        private GameObject shenqi;
        private CharacterPlayer player;
        /// <summary>
        /// True when the sixth tier was rolled as a set reward, which limits its draw to rows whose
        /// setType is not "0".
        /// </summary>
        private bool isSet;
        private PlayerController dice1Ctrl;
        private PlayerController dice2Ctrl;
        private Material rangeBackground;
        private GameObject getEquipmentRoot;
        private GameObject currentEquipmentRoot;
        /// <summary>
        /// Item won on the Success panel; OnClickGet adds it to the player by index and level.
        /// </summary>
        private BagItem getEquipment;
        private BagItem currentEquipment;

        public BonusWindow()
        {
            this.range = new Vector2();
        }

        protected override void OnAwake()
        {
            // The player entity supplies the diamond balance and current equipment, and receives
            // the reward.
            this.player = (EntityManager.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer);
            this.getEquipment = new BagItem();
            this.currentEquipment = new BagItem();
            this.oneMorePlane = base.transform.Find("OneMore").gameObject;
            this.rollDicePlane = base.transform.Find("RollDice").gameObject;
            this.successPlane = base.transform.Find("Success").gameObject;
            this.dice1Text = base.transform.Find("RollDice/Dice1/skin/SB01/Text").GetComponent<Text>();
            this.dice2Text = base.transform.Find("RollDice/Dice2/skin/SB01/Text").GetComponent<Text>();
            this.fire = base.transform.Find("RollDice/RollNum/Handle Slide Area/Handle/Ui_fire").GetComponent<ParticleSystem>();
            // Controllers are added at runtime to the two dice; RollDice calls Rotate and then
            // Idle on them to animate each throw.
            this.dice1Ctrl = base.transform.Find("RollDice/Dice1").gameObject.AddComponent<PlayerController>();
            this.dice2Ctrl = base.transform.Find("RollDice/Dice2").gameObject.AddComponent<PlayerController>();
            this.rollNum = base.transform.Find("RollDice/RollNum").GetComponent<Slider>();
            this.rollNum.value = 0f;
            this.rangeBackground = (Resources.Load("Shaders/BonusRange", typeof(Material)) as Material);
            this.next = base.transform.Find("Success/Next").GetComponent<Button>();
            this.start = base.transform.Find("RollDice/Start").GetComponent<Button>();
            this.goon = base.transform.Find("OneMore/Goon").GetComponent<Button>();
            this.exit = base.transform.Find("OneMore/Exit").gameObject;
            this._get = base.transform.Find("Success/Get").gameObject;
            this.getEquipmentRoot = base.transform.Find("Success/GetEquipment").gameObject;
            this.currentEquipmentRoot = base.transform.Find("Success/CurrentEquipment").gameObject;
            this.goonPrice = base.transform.Find("OneMore/Goon/diamond/price").GetComponent<Text>();
            this.diamondNumber = base.transform.Find("OneMore/gemstone/Number").GetComponent<Text>();
            this.diamond = base.transform.Find("OneMore/gemstone").GetComponent<Button>();
            // Button listeners are added once here; the Get and Exit handlers are assigned in
            // OnEnable instead, because they depend on the active scene.
            this.diamond.onClick.AddListener(delegate {
                this.OpenRechargeWindow();
            });
            this.next.onClick.AddListener(delegate {
                this.OnClickNext();
            });
            this.start.onClick.AddListener(delegate {
                this.OnClickStart();
            });
            this.goon.onClick.AddListener(delegate {
                this.OnClickGoon();
            });
            // GameObject.Find only returns active objects, so shenqi has to be active in the scene
            // when the window wakes, or this stays null.
            this.shenqi = GameObject.Find("shenqi");
            this.boxes = new GameObject[6];
            this.parts = new GameObject[6];
            this.boxesBottom = new Image[6];
            this.lights = new GameObject[6];
            this.effects = new GameObject[6];
            this.shakes = new Animator[6];
            // Collects the Box, Part, Box_di, Light and Effect children of Boxes/Box_1 through
            // Box_6 into the arrays, with the same index for each box.
            for (int i = 0; i < 6; i++)
            {
                Transform boxRoot = base.transform.Find("Boxes/Box_" + (i + 1));
                this.boxes[i] = boxRoot.Find("Box").gameObject;
                this.parts[i] = boxRoot.Find("Part").gameObject;
                this.boxesBottom[i] = boxRoot.Find("Box_di").GetComponent<Image>();
                this.lights[i] = boxRoot.Find("Light").gameObject;
                this.effects[i] = boxRoot.Find("Effect").gameObject;
                this.shakes[i] = this.boxes[i].GetComponent<Animator>();
            }
        }

        private void OnEnable()
        {
            // The Fight scene has its own music and exit path; the exit handlers for it return to
            // the Main scene, not to MainWindow.
            if (SceneManager.GetActiveScene().name == "Fight")
            {
                SoundManager.Instance.StopAudio(MainManager.Instance.MazeAttribute.battleBgm);
                SoundManager.Instance.StopAudio(MainManager.Instance.MazeAttribute.BossBattleBgm);
                // Assigning onClick with = replaces any earlier handler, so reopening the window
                // in another scene does not stack callbacks.
                EventTriggerListener.Get(this._get).onClick = new EventTriggerListener.VoidDelegate(this.OnClickGetInFightScene);
                EventTriggerListener.Get(this.exit).onClick = new EventTriggerListener.VoidDelegate(this.OnClickExitInFightScene);
            }
            else
            {
                SoundManager.Instance.StopAudio(MainManager.Instance.MazeAttribute.bgm);
                EventTriggerListener.Get(this._get).onClick = new EventTriggerListener.VoidDelegate(this.OnClickGet);
                EventTriggerListener.Get(this.exit).onClick = new EventTriggerListener.VoidDelegate(this.OnClickExit);
                if (GameObject.Find("Camera").GetComponent<CameraController>())
                    GameObject.Find("Camera").GetComponent<CameraController>().enabled = false;
            }
            SoundManager.Instance.PlayAudioLoop("BGM/Field2");
            // Stops the GameApp Click component while the window is open; OnClickGet and
            // OnClickExit turn it back on.
            GameObject.Find("GameApp").GetComponent<Click>().enabled = false;
            this.oneMorePlane.SetActive(false);
            this.rollDicePlane.SetActive(true);
            this.successPlane.SetActive(false);
            // Random.Range with int bounds excludes the upper bound, so each part id is 0, 1, 2 or
            // 3.
            this.partArray = new int[]
            {
                UnityEngine.Random.Range(0, 4),
                UnityEngine.Random.Range(0, 4),
                UnityEngine.Random.Range(0, 4),
                UnityEngine.Random.Range(0, 4),
                UnityEngine.Random.Range(0, 4),
                UnityEngine.Random.Range(0, 4)
            };
            // Only the first five icons are set here, because the sixth box either shows the
            // shenqi object or an icon depending on the set roll below.
            for (int i = 0; i < 5; i++)
            {
                Image partIcon = this.parts[i].GetComponent<Image>();
                partIcon.sprite = (Resources.Load("UI/UIWidget/BonusWindow/icon_" + this.partArray[i], typeof(Sprite)) as Sprite);
            }
            // The roll is 1 to 100, so SetProbability acts as a percentage; for example, a value
            // of 30 makes a set reward on rolls 1 to 30, unless the sixth part is Book.
            int setRoll = UnityEngine.Random.Range(1, 101);
            Image lastPartIcon = this.parts[5].GetComponent<Image>();
            if (setRoll <= ConfigInterface.Instance.SetProbability && this.partArray[5] != (int)CharacterPart.Book)
            {
                this.isSet = true;
                this.shenqi.SetActive(true);
                lastPartIcon.enabled = false;
            }
            else
            {
                this.isSet = false;
                this.shenqi.SetActive(false);
                lastPartIcon.enabled = true;
                lastPartIcon.sprite = (Resources.Load("UI/UIWidget/BonusWindow/icon_" + this.partArray[5], typeof(Sprite)) as Sprite);
            }
            // Every opening starts a fresh run at tier 1, with all boxes reset and the first box
            // lit and shaking.
            this.quality = 1;
            this.goonPrice.text = MainManager.Instance.MazeAttribute.OneMorePrice;
            this.FreshBoxes();
            this.shakes[0].SetBool("isIdle", false);
            this.lights[0].SetActive(true);
            this.GetNewRange();
            this.UpdatePlane();
        }

        /// <summary>
        /// Refreshing every frame keeps the diamond count current, for example after returning from
        /// the recharge window.
        /// </summary>
        private void Update()
        {
            this.UpdatePlane();
        }

        private void OpenRechargeWindow()
        {
            WindowManager.Instance.OpenWindow(WindowID.RechargeWindow);
        }

        /// <summary>
        /// Returns all six boxes to idle, full colour, unlit and without effect, undoing the
        /// dimming done by UpdateQuality.
        /// </summary>
        private void FreshBoxes()
        {
            for (int i = 0; i < 6; i++)
            {
                this.shakes[i].SetBool("isIdle", true);
                this.boxes[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                this.boxesBottom[i].color = new Color(1f, 1f, 1f, 1f);
                this.parts[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                this.lights[i].SetActive(false);
                this.effects[i].SetActive(false);
            }
        }

        /// <summary>
        /// Sets a new target for the current quality, resets the sum and slider, moves the visible
        /// range number markers, and updates the range shader bounds.
        /// </summary>
        private void GetNewRange()
        {
            this.total = 0;
            this.rollNum.value = 0f;
            // Higher tiers get narrower targets: widths of 5, 4, 3, 3, 2 and 2 sums. For tier 1, x
            // is from 2 to 8 and y is x + 4, so y never goes past 12, the largest two-dice sum;
            // the same holds for every tier.
            switch (this.quality)
            {
                case 1:
                    this.range.x = UnityEngine.Random.Range(2, 9);
                    this.range.y = this.range.x + 4f;
                    break;
                case 2:
                    this.range.x = UnityEngine.Random.Range(2, 10);
                    this.range.y = this.range.x + 3f;
                    break;
                case 3:
                    this.range.x = UnityEngine.Random.Range(2, 11);
                    this.range.y = this.range.x + 2f;
                    break;
                case 4:
                    this.range.x = UnityEngine.Random.Range(2, 11);
                    this.range.y = this.range.x + 2f;
                    break;
                case 5:
                    this.range.x = UnityEngine.Random.Range(2, 12);
                    this.range.y = this.range.x + 1f;
                    break;
                case 6:
                    this.range.x = UnityEngine.Random.Range(2, 12);
                    this.range.y = this.range.x + 1f;
                    break;
            }
            // The markers are null on the first call after awake, so only earlier markers are
            // hidden.
            if (this.textNum1 != null)
            {
                this.textNum1.gameObject.SetActive(false);
                this.textNum2.gameObject.SetActive(false);
            }
            // The float is concatenated in its short form, so a range of (5, 9) finds the children
            // TextNumber/5 and TextNumber/9.
            this.textNum1 = base.transform.Find("RollDice/TextNumber/" + this.range.x);
            this.textNum2 = base.transform.Find("RollDice/TextNumber/" + this.range.y);
            this.textNum1.gameObject.SetActive(true);
            this.textNum2.gameObject.SetActive(true);
            // This only logs the names of the Range children and changes nothing.
            foreach (Transform child in base.transform.Find("RollDice/RollNum/Range"))
            {
                Debug.Log(child.name);
            }
            // The shader bounds scale with the sum; for example, x = 5 gives _Left 0.4225, and y =
            // 9 gives _Right 0.74, while y = 12 pins _Right to 1.
            this.rangeBackground.SetFloat("_Left", (this.range.x == 1f) ? 0.1f : (0.0805f * this.range.x + 0.02f));
            this.rangeBackground.SetFloat("_Right", (this.range.y == 12f) ? 1f : (0.08f * this.range.y + 0.02f));
        }

        /// <summary>
        /// Awards the displayed item, restores camera and click input, and returns to MainWindow;
        /// it is reachable only from the Success panel, after ShowEquipment has set getEquipment.
        /// </summary>
        private void OnClickGet(GameObject go)
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            this.player.AddEquipment(this.getEquipment.Equipment.index.ToString(), this.getEquipment.Equipment.level.ToString());
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = true;
            GameObject.Find("GameApp").GetComponent<Click>().enabled = true;
            WindowManager.Instance.CloseWindow(WindowID.BonusWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.MainWindow);
        }

        /// <summary>
        /// Moves to the next tier after a hit; UpdateQuality has to run first, so that GetNewRange
        /// uses the new quality's widths.
        /// </summary>
        private void OnClickNext()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            this.UpdateQuality();
            this.GetNewRange();
            this.successPlane.SetActive(false);
            this.rollDicePlane.SetActive(true);
        }

        /// <summary>
        /// Destroys the item objects shown by the previous ShowEquipment before a new roll, so the
        /// Success panel does not pile up old items.
        /// </summary>
        private void OnClickStart()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            UnityEngine.Object.Destroy(this.getEquipment.Item);
            UnityEngine.Object.Destroy(this.currentEquipment.Item);
            base.StartCoroutine(this.RollDice());
        }

        /// <summary>
        /// Throws the two dice one after another with timed pauses, then shows Success on a hit or
        /// OneMore on a miss.
        /// </summary>
        private IEnumerator RollDice()
        {
            string newText = string.Empty;
            this.dice2Text.text = newText;
            this.dice1Text.text = newText;
            // Disabling the EventSystem blocks all UI input during the throw, so Start cannot
            // start a second coroutine; it is turned back on at the end.
            WindowManager.Instance.EventSystem.enabled = false;
            this.dice1Ctrl.Rotate(null);
            SoundManager.Instance.PlayAudio("SE/throw");
            yield return new WaitForSeconds(0.5f);
            SoundManager.Instance.PlayAudio("SE/Earth");
            this.dice1Ctrl.Idle();
            this.dice1Num = UnityEngine.Random.Range(1, 7);
            // The sum is added after each die, so the slider in FixedUpdate climbs in two stages,
            // first to the first die and then to the full sum.
            this.total += this.dice1Num;
            this.dice1Text.text = this.dice1Num.ToString();
            yield return new WaitForSeconds(0.5f);
            this.dice2Ctrl.Rotate(null);
            SoundManager.Instance.PlayAudio("SE/throw");
            yield return new WaitForSeconds(0.5f);
            SoundManager.Instance.PlayAudio("SE/Earth");
            this.dice2Ctrl.Idle();
            this.dice2Num = UnityEngine.Random.Range(1, 7);
            this.total += this.dice2Num;
            this.dice2Text.text = this.dice2Num.ToString();
            yield return new WaitForSeconds(1f);
            // Both bounds count; for example, with a range of (5, 9), a throw of 2 and 3 (sum 5)
            // is a hit, and 6 and 4 (sum 10) is a miss.
            if (this.total >= this.range.x && this.total <= this.range.y)
            {
                this.effects[this.quality - 1].SetActive(true);
                // Tier 6 is the last box, so Next is hidden and only Get remains on the Success
                // panel.
                if (this.quality == 6)
                {
                    this.rollDicePlane.SetActive(false);
                    this.successPlane.SetActive(true);
                    this.next.gameObject.SetActive(false);
                    SoundManager.Instance.PlayAudio("SE/item");
                    this.ShowEquipment();
                }
                else
                {
                    this.rollDicePlane.SetActive(false);
                    this.successPlane.SetActive(true);
                    this.next.gameObject.SetActive(true);
                    SoundManager.Instance.PlayAudio("SE/item");
                    this.ShowEquipment();
                }
            }
            else
            {
                SoundManager.Instance.PlayAudio("SE/Miss");
                this.rollDicePlane.SetActive(false);
                this.oneMorePlane.SetActive(true);
            }
            WindowManager.Instance.EventSystem.enabled = true;
            yield break;
        }

        /// <summary>
        /// Draws random equipment rows until one matches the current quality and this tier's part,
        /// with the extra set condition at tier 6; it then builds display-only items for the reward
        /// and for the player's current item in that part.
        /// </summary>
        private void ShowEquipment()
        {
            Equipment equipment = null;
            // Rejection sampling: rows are picked uniformly at random, and the loop returns only
            // after a matching row is drawn.
            while (equipment == null)
            {
                int index = UnityEngine.Random.Range(0, OpenDatabase.EquipmentData.Count);
                if (OpenDatabase.EquipmentData[index].quality == this.quality.ToString())
                {
                    if (OpenDatabase.EquipmentData[index].part == this.partArray[this.quality - 1].ToString())
                    {
                        if (this.quality == 6)
                        {
                            if (this.isSet)
                            {
                                if (OpenDatabase.EquipmentData[index].setType != "0")
                                {
                                    equipment = new Equipment(OpenDatabase.EquipmentData[index]);
                                }
                            }
                            else
                            {
                                equipment = new Equipment(OpenDatabase.EquipmentData[index]);
                            }
                        }
                        else
                        {
                            equipment = new Equipment(OpenDatabase.EquipmentData[index]);
                        }
                    }
                }
            }
            this.getEquipment = new BagItem(equipment, this.getEquipmentRoot);
            // Disabling the item buttons keeps both items for display only on the Success panel.
            this.getEquipment.Item.GetComponent<Button>().enabled = false;
            this.currentEquipment = new BagItem(this.player.Equipments[this.partArray[this.quality - 1]], this.currentEquipmentRoot);
            this.currentEquipment.Item.GetComponent<Button>().enabled = false;
        }

        /// <summary>
        /// Pays OneMorePrice diamonds for another attempt at the same tier, or opens the recharge
        /// window when the balance is too low.
        /// </summary>
        private void OnClickGoon()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            if (Convert.ToInt32(MainManager.Instance.MazeAttribute.OneMorePrice) <= this.player.Diamond)
            {
                // The retry also rolls a new target range and resets the sum, so the player does
                // not get the missed range again.
                this.GetNewRange();
                this.oneMorePlane.SetActive(false);
                this.rollDicePlane.SetActive(true);
                this.player.Diamond -= Convert.ToInt32(MainManager.Instance.MazeAttribute.OneMorePrice);
                this.UpdatePlane();
            }
            else
            {
                this.OpenRechargeWindow();
            }
        }

        /// <summary>
        /// Leaves the run without a reward and restores the same input and window state as
        /// OnClickGet.
        /// </summary>
        private void OnClickExit(GameObject go)
        {
            SoundManager.Instance.PlayAudio("SE/button_back");
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = true;
            GameObject.Find("GameApp").GetComponent<Click>().enabled = true;
            WindowManager.Instance.CloseWindow(WindowID.BonusWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.MainWindow);
        }
        /// <summary>
        /// Fight-scene version of OnClickGet: it awards the item and then loads the Main scene
        /// instead of reopening MainWindow.
        /// </summary>
        private void OnClickGetInFightScene(GameObject go)
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            this.player.AddEquipment(this.getEquipment.Equipment.index.ToString(), this.getEquipment.Equipment.level.ToString());
            WindowManager.Instance.CloseWindow(WindowID.BonusWindow, false);
            LevelManager.Instance.ChangeScene(SceneId.Main.ToString(), true, false);
        }

        private void OnClickExitInFightScene(GameObject go)
        {
            SoundManager.Instance.PlayAudio("SE/button_back");
            WindowManager.Instance.CloseWindow(WindowID.BonusWindow, false);
            LevelManager.Instance.ChangeScene(SceneId.Main.ToString(), true, false);
        }

        private void UpdatePlane()
        {
            this.diamondNumber.text = this.player.Diamond.ToString();
        }

        /// <summary>
        /// Advances the tier: it dims and stops the box just finished, and lights and shakes the
        /// next one; for example, going from quality 2 to 3 dims index 1 and lights index 2.
        /// </summary>
        private void UpdateQuality()
        {
            this.quality++;
            this.lights[this.quality - 2].SetActive(false);
            this.shakes[this.quality - 2].SetBool("isIdle", true);
            this.boxes[this.quality - 2].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            this.boxesBottom[this.quality - 2].color = new Color(0.5f, 0.5f, 0.5f, 1f);
            // The part icon of a finished box gets alpha 0, which hides it while the box stays
            // grey.
            this.parts[this.quality - 2].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0f);
            this.lights[this.quality - 1].SetActive(true);
            this.shakes[this.quality - 1].SetBool("isIdle", false);
        }

        /// <summary>
        /// Moves the slider 0.2 per physics step until its whole part equals total, then snaps it
        /// exactly; for example, a sum of 7 takes about 35 steps from 0, with the fire effect
        /// playing meanwhile.
        /// </summary>
        private void FixedUpdate()
        {
            if (this.total != (int)this.rollNum.value)
            {
                this.fire.Play();
                this.rollNum.value += 0.2f;
            }
            else
            {
                this.fire.Stop();
                this.rollNum.value = (float)this.total;
            }
        }
    }
}
