/*
 * Runs an in-game shop window: when enabled it fills three slots with distinct random offers drawn
 * from five prefabs, pauses camera control and world clicks, and shows the player's health, attack
 * and diamonds. Each offer's Buy button calls one purchase method, which checks diamonds, applies
 * the effect to the cached CharacterPlayer, hides the offer and refreshes the header through
 * UpdatePlane. Equipment purchases roll a random entry of a configured quality into the equipment
 * field. Leaving through the exit or the box destroys the spawned offers and any rolled equipment
 * item, then asks WindowManager to swap windows.
 */
using DG.Tweening;
using Valmevia;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Cloud
{
    public class StoreWindow : Window
    {
        private GameObject exit;
        private GameObject equipmentBackground;
        /// <summary>
        /// Three slot entries: OnEnable fills them with the scene objects Goods0 to Goods2, and
        /// UpdateGoodses replaces each with the offer it spawns under that slot.
        /// </summary>
        private GameObject[] goodses;
        /// <summary>
        /// Cached in OnAwake; purchases change this player, while UpdatePlane looks the player up
        /// again.
        /// </summary>
        private CharacterPlayer player;
        private Slider playerHp;
        private Text playerAtkText;
        private GameObject box;
        /// <summary>
        /// Equipment rolled for a purchase, or null when none is pending; its Item is shown under
        /// equipmentBackground.
        /// </summary>
        private BagItem equipment;
        private GameObject Background;
        private Text diamondNum;

        public StoreWindow()
        {
        }

        /// <summary>
        /// UpdatePlane and the purchase methods rely on the references and the player cached here.
        /// </summary>
        protected override void OnAwake()
        {
            player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            playerHp = transform.Find("Top/PlayerHp").GetComponent<Slider>();
            playerAtkText = transform.Find("Top/attack/Text").GetComponent<Text>();
            // GameObject.Find searches the whole scene, transform.Find only below this window; the
            // diamond counter, box and exit are found scene-wide.
            diamondNum = GameObject.Find("Top/gemstone/Number").GetComponent<Text>();
            box = GameObject.Find("Top/Box");
            EventTriggerListener.Get(box).onClick = OpenBonusWindow;
            exit = GameObject.Find("Exit");
            EventTriggerListener.Get(exit).onClick = OpenMainWindow;
            equipmentBackground = transform.Find("EquipmentBackground").gameObject;
            EventTriggerListener.Get(equipmentBackground).onClick = HideEquipment;
            Background = transform.Find("Background").gameObject;
        }

        /// <summary>
        /// Runs each time the window is shown: clears pending equipment, rebinds the slots by name
        /// and rolls a fresh set of offers.
        /// </summary>
        private void OnEnable()
        {
            equipment = null;
            goodses = new GameObject[3];
            goodses[0] = GameObject.Find("Goods0");
            goodses[1] = GameObject.Find("Goods1");
            goodses[2] = GameObject.Find("Goods2");

            // The camera controller and the Click component on GameApp are switched off while the
            // store is open; OpenMainWindow turns them back on.
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = false;
            GameObject.Find("GameApp").GetComponent<Click>().enabled = false;
            UpdateGoodses();
            UpdatePlane();
        }
        /// <summary>
        /// Rescales the background every frame from the screen's aspect ratio: at or above
        /// 2.1653333 to (0.9, 0.7), from 1.775 to (0.7, 0.7), and from 1.3333334 up to below
        /// 1.7777778 to (0.9, 0.9). The branches are tested in order, so a 1920 by 1080 screen,
        /// about 1.7778, takes the second. Ratios below 1.3333334 keep whatever scale was set last.
        /// </summary>
        private void Update()
        {
            float Scale= Screen.width / (float)Screen.height;
            if (Scale >= 2.1653333f)
            {
               Background.transform.localScale = new Vector3(0.9f, 0.7f, 1f);
            }
            else if(Scale>=1.775f)
            {
                Background.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            }
            else if(Scale>=1.3333334f&& Scale < 1.7777778f)
            {
                Background.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            }
        }
        /// <summary>
        /// Draws three offers without repeats: each pass picks a random index into the remaining
        /// names and then removes that name, so the range shrinks from five to four to three.
        /// </summary>
        private void UpdateGoodses()
        {
            int value = 0;
            List<string> prefab = new List<string>() { "Attack", "Equipment1", "Equipment2", "Hp", "Recover" };
            for (int i = 0; i < 3; i++)
            {
                // Range with int arguments excludes the upper bound, so value is always a valid
                // index into prefab.
                value = UnityEngine.Random.Range(0, prefab.Count);
                print(prefab.Count + "   "+value + "   ");
                print(prefab[value]);
                GameObject go = Resources.Load("Prefabs/StoreWindow/" + prefab[value]) as GameObject; 
                go = Instantiate(go);
                go.transform.SetParent(goodses[i].transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                // Instantiate appends "(Clone)", seven characters; removing it leaves the bare
                // prefab name the switch below matches, so "Hp(Clone)" becomes "Hp".
                go.name = go.name.Remove(go.name.IndexOf("(Clone)"), 7);
                // Buy is looked up while goodses[i] is still the scene slot, before that entry is
                // replaced by the spawned offer.
                GameObject Buy = goodses[i].transform.Find("Buy").gameObject;
                Buy.SetActive(true);
                // The same slot button is reused on every OnEnable, so old listeners are cleared
                // and the button re-enabled after an earlier purchase disabled it.
                Buy.GetComponent<Button>().onClick.RemoveAllListeners();
                Buy.GetComponent<Button>().interactable = true;
                Text Price = Buy.transform.Find("Price").gameObject.GetComponent<Text>();
 
                switch (go.name)
                {
                    case "Attack":
                        // Each lambda captures this pass's Buy, so every button passes itself and
                        // its purchase method can find its own slot.
                        Buy.GetComponent<Button>().onClick.AddListener(()=> {BuyAttack(Buy.GetComponent<Button>());});
                        Price.text = MonoSingleton<ConfigInterface>.Instance.atkPrice.ToString();
                        break;
                    case "Equipment1":
                        Buy.GetComponent<Button>().onClick.AddListener(() => { BuyEquipment1(Buy.GetComponent<Button>()); });
                        Price.text = MonoSingleton<ConfigInterface>.Instance.equipmentPrice1.ToString();
                        break;
                    case "Equipment2":
                        Buy.GetComponent<Button>().onClick.AddListener(() => { BuyEquipment2(Buy.GetComponent<Button>()); });
                        Price.text = MonoSingleton<ConfigInterface>.Instance.equipmentPrice2.ToString();
                        break;
                    case "Hp":
                        Buy.GetComponent<Button>().onClick.AddListener(() => { BuyHp(Buy.GetComponent<Button>()); });
                        Price.text = MonoSingleton<ConfigInterface>.Instance.hpPrice.ToString();
                        break;
                    case "Recover":
                        Buy.GetComponent<Button>().onClick.AddListener(() => { BuyRecover(Buy.GetComponent<Button>()); });
                        Price.text = MonoSingleton<ConfigInterface>.Instance.recoverPrice.ToString();
                        break;
                    default:
                        break;
                }
               
                // From here the slot entry is the spawned offer; the Buy handlers hide this
                // object, and OpenMainWindow or OpenBonusWindow destroys it.
                goodses[i] = go;
                prefab.RemoveAt(value);

            }

        }

        private void HideEquipment(GameObject go)
        {
            equipmentBackground.SetActive(false);
        }
        private void ShowEquipment1(GameObject go)
        {
            equipment = null;
            if (equipment == null)
            {
                while (equipment == null)
                {                   
                    int value = UnityEngine.Random.Range(0, OpenDatabase.EquipmentData.Count);
                    if (Convert.ToInt32(OpenDatabase.EquipmentData[value].quality) == MonoSingleton<ConfigInterface>.Instance.equipmentQuality1)
                    {
                        Equipment tempEqp = new Equipment(OpenDatabase.EquipmentData[value]);
                        equipment = new BagItem(tempEqp, equipmentBackground);
                        equipment.Item.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        EventTriggerListener.Get(equipment.Item).onClick = HideEquipment;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            equipmentBackground.SetActive(true);
        }
        private void ShowEquipment2(GameObject go)
        {
            equipment = null;
            if (equipment == null)
            {
                while (equipment == null)
                {
                    int value = UnityEngine.Random.Range(0, OpenDatabase.EquipmentData.Count);
                    if (Convert.ToInt32(OpenDatabase.EquipmentData[value].quality) == MonoSingleton<ConfigInterface>.Instance.equipmentQuality2)
                    {
                        Equipment tempEqp = new Equipment(OpenDatabase.EquipmentData[value]);
                        equipment = new BagItem(tempEqp, equipmentBackground);
                        equipment.Item.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        EventTriggerListener.Get(equipment.Item).onClick = HideEquipment;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            equipmentBackground.SetActive(true);
        }

        /// <summary>
        /// Each purchase returns with no effect when diamonds are short of the price read from
        /// ConfigInterface.
        /// </summary>
        private void BuyAttack(Button btn)
        {
            if (player.Diamond<MonoSingleton<ConfigInterface>.Instance.atkPrice)
            {
                return;
            }
            // The slot index is the last character of the button's parent name: a Buy under Goods2
            // gives '2' and hides goodses[2], the offer spawned there. Only one-digit slot names
            // work this way.
            string goName = btn.gameObject.transform.parent.gameObject.name;
            string slotDigit = goName[goName.Length - 1].ToString();
            int slot = Convert.ToInt32(slotDigit);
            goodses[slot].SetActive(false);
            player.Attribute.Atk += MonoSingleton<ConfigInterface>.Instance.atkValue;
            // The new attack value is saved under the PlayerPrefs key "atk"; BuyHp does the same
            // under "hp".
            PlayerPrefs.SetInt("atk", player.Attribute.Atk);
            // Disabling the button keeps the same offer from being bought twice.
            btn.interactable = false;    
            player.Diamond -= MonoSingleton<ConfigInterface>.Instance.atkPrice;
            UpdatePlane();
        }

        private void BuyEquipment1(Button btn)
        {

            if (player.Diamond < MonoSingleton<ConfigInterface>.Instance.equipmentPrice1)
            {
                return;
            }
            // With no pending equipment, entries are drawn at random until one has quality equal
            // to equipmentQuality1; the loop only ends once EquipmentData holds such an entry.
            if (equipment == null)
            {
                while (equipment == null)
                {
                    int value = UnityEngine.Random.Range(0, OpenDatabase.EquipmentData.Count);
                    if (Convert.ToInt32(OpenDatabase.EquipmentData[value].quality) == MonoSingleton<ConfigInterface>.Instance.equipmentQuality1)
                    {
                        Equipment tempEqp = new Equipment(OpenDatabase.EquipmentData[value]);
                        equipment = new BagItem(tempEqp, equipmentBackground);
                        equipment.Item.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        EventTriggerListener.Get(equipment.Item).onClick = HideEquipment;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            string goName = btn.gameObject.transform.parent.gameObject.name;
            string slotDigit = goName[goName.Length - 1].ToString();
            int slot = Convert.ToInt32(slotDigit);
            goodses[slot].SetActive(false);
            // Only the index and level go to the player, as strings; the rolled item is destroyed
            // and the field cleared so the next purchase rolls anew.
            player.AddEquipment(equipment.Equipment.index.ToString(), equipment.Equipment.level.ToString());
            GameObject.Destroy(equipment.Item);
            equipment = null;

            btn.interactable = false;
            player.Diamond -=MonoSingleton<ConfigInterface>.Instance.equipmentPrice1;
            UpdatePlane();
        }
        /// <summary>
        /// Works as BuyEquipment1 but with equipmentQuality2 and equipmentPrice2.
        /// </summary>
        private void BuyEquipment2(Button btn)
        {
            if (player.Diamond < MonoSingleton<ConfigInterface>.Instance.equipmentPrice2)
            {
                return;
            }
            if (equipment == null)
            {
                while (equipment == null)
                {
                    int value = UnityEngine.Random.Range(0, OpenDatabase.EquipmentData.Count);
                    if (Convert.ToInt32(OpenDatabase.EquipmentData[value].quality) == MonoSingleton<ConfigInterface>.Instance.equipmentQuality2)
                    {
                        Equipment tempEqp = new Equipment(OpenDatabase.EquipmentData[value]);
                        equipment = new BagItem(tempEqp, equipmentBackground);
                        equipment.Item.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        EventTriggerListener.Get(equipment.Item).onClick = HideEquipment;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            string goName = btn.gameObject.transform.parent.gameObject.name;
            string slotDigit = goName[goName.Length - 1].ToString();
            int slot = Convert.ToInt32(slotDigit);
            goodses[slot].SetActive(false);
            player.AddEquipment(equipment.Equipment.index.ToString(), equipment.Equipment.level.ToString());
            GameObject.Destroy(equipment.Item);
            equipment = null;

            btn.interactable = false;
            player.Diamond -= MonoSingleton<ConfigInterface>.Instance.equipmentPrice2;
            UpdatePlane();
        }
        private void BuyHp(Button btn)
        {
            if (player.Diamond < MonoSingleton<ConfigInterface>.Instance.hpPrice)
            {
                return;
            }
            string goName = btn.gameObject.transform.parent.gameObject.name;
            string slotDigit = goName[goName.Length - 1].ToString();
            int slot = Convert.ToInt32(slotDigit);
            goodses[slot].SetActive(false);
            player.Attribute.Hp += MonoSingleton<ConfigInterface>.Instance.hpValue;
            PlayerPrefs.SetInt("hp", player.Attribute.Hp);
            btn.interactable = false;
            player.Diamond -= MonoSingleton<ConfigInterface>.Instance.hpPrice;
            UpdatePlane();
        }
        private void BuyRecover(Button btn)
        {
            if (player.Diamond < MonoSingleton<ConfigInterface>.Instance.recoverPrice)
            {
                return;
            }
            // Nothing is spent while health is already at maximum.
            if (player.CurrHP == player.Attribute.Hp)
            {
                return;
            }
            string goName = btn.gameObject.transform.parent.gameObject.name;
            string slotDigit = goName[goName.Length - 1].ToString();
            int slot = Convert.ToInt32(slotDigit);            
            if (player.CurrHP < player.Attribute.Hp)
            {
                // Heals by a share of maximum health: with 150 max HP and recoverValue 0.5 this
                // adds 75.
                player.CurrHP += (int)(player.Attribute.Hp * MonoSingleton<ConfigInterface>.Instance.recoverValue);
            }
            // Clamps to maximum: 120 of 150 plus 75 would be 195, stored as 150.
            if(player.CurrHP>player.Attribute.Hp)
            {
                player.CurrHP = player.Attribute.Hp;
            }
            // The offer stays visible and its button enabled, so it can be bought again while
            // health is below maximum.
            player.Diamond-=MonoSingleton<ConfigInterface>.Instance.recoverPrice;
            UpdatePlane();
        }
        /// <summary>
        /// Destroys the three spawned offers and any rolled equipment item before switching to the
        /// bonus window; the camera controller and Click are left disabled.
        /// </summary>
        private void OpenBonusWindow(GameObject go)
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject.Destroy(goodses[i]);
            }
            if(equipment!=null)
            {
                GameObject.Destroy(equipment.Item);
            }
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.StoreWindow);
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.BonusWindow);
        }
        /// <summary>
        /// Does the same clean-up as OpenBonusWindow, plays the back sound and restores the camera
        /// controller and Click. The scene slots Goods0 to Goods2 are not destroyed, so the next
        /// OnEnable finds them again.
        /// </summary>
        public void OpenMainWindow(GameObject go)
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_back");
            for (int i = 0; i < 3; i++)
            {
                GameObject.Destroy(goodses[i]);
            }
            if(equipment!=null)
            {
                GameObject.Destroy(equipment.Item);
            }
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = true;
            GameObject.Find("GameApp").GetComponent<Click>().enabled = true;
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.StoreWindow);
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.MainWindow);
        }

        /// <summary>
        /// Refreshes the header from the player: 75 of 150 health sets the slider to 0.5 and the
        /// text to "75/150"; nothing changes if no player is found.
        /// </summary>
        public void UpdatePlane()
        {
            CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                // Multiplying by 1.0f forces float division; integer division would give 0 for any
                // health below maximum.
                playerHp.value = player.CurrHP * 1.0f / player.Attribute.Hp;
                playerHp.GetComponentInChildren<Text>().text = player.CurrHP.ToString() + '/' + player.Attribute.Hp;
                playerAtkText.text = player.Attribute.Atk.ToString();
                diamondNum.text = player.Diamond.ToString();
            }
        }
    }
}
