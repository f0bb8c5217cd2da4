/*
 * Shows the player's four equipped slots (weapon, head, body, book) together with HP, attack and
 * diamond count, and sends button clicks on to other windows. OnAwake caches UI children, looks up
 * the player entity, wraps Equipments[0] to [3] in BagItem objects tied to their scene roots, and
 * wires the click listeners. OnEnable turns off camera and click input, replays the intro
 * animation and refreshes everything. Update repeats that refresh every frame while WindowManager
 * reports this window active. The index order 0 to 3 is shared by the BagItems, newIcons, hasNew
 * and the strings written to the static part field before BagWindow opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Valmevia;
namespace Cloud
{
    public class EquipmentWindow : Window
    {
        GameObject exit;
        BagItem weapon, head, body, book;
        GameObject weaponRoot, headRoot, bodyRoot, bookRoot;
        /// <summary>
        /// Slot index chosen last, from "0" for weapon to "3" for book. It is static, so the value
        /// outlives this instance and is set before BagWindow opens.
        /// </summary>
        public static string part;
        CharacterPlayer player;
        GameObject box;
        Slider playerHp;
        Text playerAtkText;
        Text diamondNum;
        GameObject gemstone;
        int[] numberOfEquipment;
        /// <summary>
        /// Indexed like player.hasNew, so icon i lights up for slot i.
        /// </summary>
        Image[] newIcons;
        Animator animator;

        /// <summary>
        /// The GameObject.Find lookups search the whole scene and only find active objects. If the
        /// entity is not a CharacterPlayer, player is null and the Equipments accesses below throw.
        /// </summary>
        protected override void OnAwake()
        {
            playerHp = transform.Find("Top/PlayerHp").GetComponent<Slider>();
            playerAtkText = transform.Find("Top/attack/Text").GetComponent<Text>();
			diamondNum = transform.Find("Top/gemstone/Number").GetComponent<Text>();
			exit = transform.Find("Exit").gameObject;
            gemstone = transform.Find("Top/gemstone").gameObject;
            gemstone.GetComponent<Button>().onClick.AddListener(() => OpenRechargeWindow());

            weaponRoot = GameObject.Find("Equipments/Weapon");
            headRoot = GameObject.Find("Equipments/Head");
            bodyRoot = GameObject.Find("Equipments/Body");
            bookRoot = GameObject.Find("Equipments/Book");
            player = EntityManager.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            box = GameObject.Find("Top/Box");

            // The mapping from Equipments index to slot is fixed here: 0 weapon, 1 head, 2 body, 3
            // book.
            weapon = new BagItem(player.Equipments[0], weaponRoot);
            head = new BagItem(player.Equipments[1], headRoot);
            body = new BagItem(player.Equipments[2], bodyRoot);
            book = new BagItem(player.Equipments[3], bookRoot);

            // Each BagItem's Item needs a child named "newIcon"; the array order must stay weapon,
            // head, body, book.
            newIcons = new Image[] {
                weapon.Item.transform.Find("newIcon").GetComponent<Image>(),
                head.Item.transform.Find("newIcon").GetComponent<Image>(),
                body.Item.transform.Find("newIcon").GetComponent<Image>(),
                book.Item.transform.Find("newIcon").GetComponent<Image>()
            };

            animator = transform.GetComponentInChildren<Animator>();
            weapon.button.onClick.AddListener(() => OpenWeaponBag());
            head.button.onClick.AddListener(() => OpenHeadBag());
            body.button.onClick.AddListener(() => OpenBodyBag());
            book.button.onClick.AddListener(() => OpenBookBag());
            exit.GetComponent<Button>().onClick.AddListener(() => OpenMainWindow());
        }

        void OnEnable()
        {
            // Stops the camera controller and the Click component on GameApp from running while
            // this window is shown.
            if (GameObject.Find("Camera").GetComponent<CameraController>())
            {
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = false;
            }
            GameObject.Find("GameApp").GetComponent<Click>().enabled = false;
            // Replayed on every enable, so the animation starts from the beginning each time the
            // window opens.
            ReplayAllAnimation();
            UpdatePlane();
            weapon.UpdateEquipmentInfo(player.Equipments[0]);
            head.UpdateEquipmentInfo(player.Equipments[1]);
            body.UpdateEquipmentInfo(player.Equipments[2]);
            book.UpdateEquipmentInfo(player.Equipments[3]);
            UpdateNewIcon();
        }

        /// <summary>
        /// Refreshes every frame so changes to HP, diamonds, equipment or hasNew flags appear
        /// without reopening the window.
        /// </summary>
        void Update()
        {
            if (WindowManager.Instance.IsWindowActive(this))
            {
                UpdatePlane();
                weapon.UpdateEquipmentInfo(player.Equipments[0]);
                head.UpdateEquipmentInfo(player.Equipments[1]);
                body.UpdateEquipmentInfo(player.Equipments[2]);
                book.UpdateEquipmentInfo(player.Equipments[3]);
                UpdateNewIcon();
            }
        }

        void OpenBonusWindow(GameObject go)
        {
            WindowManager.Instance.CloseWindow(WindowID.EquipmentWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.BonusWindow);
        }

        void OpenBookBag()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            // part must be written before OpenWindow runs, so the value is already set when
            // BagWindow opens.
            part = "3";
            WindowManager.Instance.OpenWindow(WindowID.BagWindow);
        }

        void OpenBodyBag()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            part = "2";
            WindowManager.Instance.OpenWindow(WindowID.BagWindow);
        }

        public void OpenRechargeWindow()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            WindowManager.Instance.CloseWindow(WindowID.MainWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.RechargeWindow);
        }

        void OpenHeadBag()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            part = "1";
            WindowManager.Instance.OpenWindow(WindowID.BagWindow);
        }

        void OpenWeaponBag()
        {
            SoundManager.Instance.PlayAudio("SE/button_enter");
            part = "0";
            WindowManager.Instance.OpenWindow(WindowID.BagWindow);
        }

        /// <summary>
        /// Opens the main window first, then closes this one without destroying it.
        /// </summary>
        public void OpenMainWindow()
        {
            SoundManager.Instance.PlayAudio("SE/button_back");
            WindowManager.Instance.OpenWindow(WindowID.MainWindow);
            WindowManager.Instance.CloseWindow(WindowID.EquipmentWindow, false);
        }

        /// <summary>
        /// Hides a marker by setting its alpha to 0 instead of deactivating it. The loop is fixed
        /// at 4, so hasNew needs at least four entries.
        /// </summary>
        void UpdateNewIcon()
        {
            for (int i = 0; i < 4; i++)
            {
                if (player.hasNew[i] > 0)
                {
                    newIcons[i].color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    newIcons[i].color = new Color(1f, 1f, 1f, 0f);
                }
            }
        }

        public void UpdatePlane()
        {
            // Fetches the player again into a local variable, and the null check guards only this
            // method.
            CharacterPlayer player = EntityManager.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
			{
                // Multiplying by 1f makes the division floating-point. With integer HP values of
                // 50 and 200 the slider gets 0.25, not 0.
                playerHp.value = player.CurrHP * 1f / player.Attribute.Hp;

                // Adding the char '/' to a string gives text such as "50/200".
                playerHp.GetComponentInChildren<Text>().text = player.CurrHP.ToString() + '/' + player.Attribute.Hp;
                playerAtkText.text = player.Attribute.Atk.ToString();
				diamondNum.text = player.Diamond.ToString();
			}
        }

        void ReplayAllAnimation()
        {
            animator.Play("ui_001");
        }
    }
}
