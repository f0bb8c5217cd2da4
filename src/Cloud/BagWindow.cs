/*
 * Shows the player's inventory rows for one equipment slot and lets the player equip or sell them.
 * BagWindow reads the slot from EquipmentWindow.part and builds a worn-slot BagItem under
 * CurrentEquipmentRoot. It then parses player.items, a string of 'iiii,lll|' entries (zero-padded
 * data index and level), into BagItem rows stacked 110 units apart in the Bag panel. OnEnable must
 * run ShowCurrentEquipment before OpenBag, because that call sets the slot and the count of rows
 * marked new. Equipping edits player.items and writes the slot's code to PlayerPrefs, then returns
 * to the equipment window; selling removes the entry, destroys the row and adds salePrice to
 * Diamond.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Valmevia;

namespace Cloud
{
    /// <summary>
    /// One equipment card cloned from the Prefabs/Item prefab. It fills in name, description, skill
    /// icons or set lines, the quality background, icon, level and a single stat, and rows in the
    /// bag also get a two-step sell button.
    /// </summary>
    public class BagItem
    {
        private GameObject item;
        /// <summary>
        /// Public so BagWindow can hook ReplaceEquipment to a click; the worn-slot card has it
        /// disabled.
        /// </summary>
        public Button button;
        private Image itemBk;
        private RectTransform rTransform;
        private ItemEffect itemEffect;
        private Equipment equipment;
        private Image equipmentIcon;
        private Text value;
        private Image atrributeIcon;
        private Text level;
        private GameObject skillIcons;
        private GameObject sellButton;
        private Button sell;
        /// <summary>
        /// Public so BagWindow.AddEquipment can attach the sale handler; it stays null for cards
        /// built by the root constructor.
        /// </summary>
        public Button price;  //包裹装备设置价格
        /// <summary>
        /// Bare placeholder: only an empty GameObject is created, and every other field stays null.
        /// </summary>
        public BagItem()
        {
            item = new GameObject();
        }

        /// <summary>
        /// Builds a sellable row under bagWindow.Bag. itemEffect.index takes ItemsCount() before
        /// AddEquipment appends this row, so it equals the row's coming list position, e.g. 0 for
        /// the first row.
        /// </summary>
        public BagItem(Equipment e, BagWindow bagWindow)
        {
            equipment = e;
            item = Resources.Load("Prefabs/Item") as GameObject;
            item = GameObject.Instantiate(item);
            item.name = "Item";
            item.transform.Find("Name").GetComponent<Text>().text = e.name;
            item.transform.Find("Description").GetComponent<Text>().text = e.descreption;
            if (equipment.part == (int)CharacterPart.Book)   //书
            {
                // A book needs skillMould to hold at least four comma-separated names, one
                // DiceIcon sprite for each of SkillIcons' children 0 to 3; with fewer, icons[i]
                // throws.
                string[] icons = equipment.skillMould.Split(',');
                skillIcons = item.transform.Find("SkillIcons").gameObject;
                for (int i = 0; i < 4; i++)
                {
                    GameObject go = skillIcons.transform.GetChild(i).gameObject;
                    Image skillIcon = skillIcons.transform.GetChild(i).GetComponent<Image>();
                    skillIcon.sprite = SpriteManager.Instance.GetSprite(SpriteType.DiceIcon, icons[i]);
                }
            }
            else
            {
                item.transform.Find("PassiveSkill").GetComponent<Text>().text = e.passiveSkillDescription;
                if (equipment.setType != 0)
                {
                    // Set lines show the set count out of three, e.g. setNum 2 puts '(2/3)' before
                    // each description; UpdateSetTextColor then greys or greens them.
                    item.transform.Find("SetSkill1").GetComponent<Text>().text = "(" + equipment.setNum + "/3)" + equipment.setSkillDescreption1;
                    item.transform.Find("SetSkill2").GetComponent<Text>().text = "(" + equipment.setNum + "/3)" + equipment.setSkillDescreption2;
                    UpdateSetTextColor();
                }
                else
                {
                    // Pieces outside a set blank both lines so the prefab's text does not show.
                    item.transform.Find("SetSkill1").GetComponent<Text>().text = string.Empty;
                    item.transform.Find("SetSkill2").GetComponent<Text>().text = string.Empty;
                }
            }
            item.transform.SetParent(bagWindow.Bag);
            itemBk = item.GetComponent<Image>();
            // The background sprite is picked by the quality number, e.g. quality 3 loads
            // UI/UIWidget/BagWidget/quality3.
            itemBk.sprite = Resources.Load("UI/UIWidget/BagWidget/quality" + e.quality, typeof(Sprite)) as Sprite;
            sellButton = item.transform.Find("SellButton").gameObject;
            sellButton.SetActive(true);
            // Inactive children are included so the price button, hidden until sell is pressed, is
            // found; sell must come first and price second in this order.
            Button[] buttons = sellButton.GetComponentsInChildren<Button>(true);
            sell = buttons[0];
            // The first click only swaps in the price button; the sale happens when price is
            // clicked, through the handler BagWindow.AddEquipment adds.
            sell.onClick.AddListener(() =>
            {
                ShowPriceButton();
            });
            price = buttons[1];
            rTransform = item.GetComponent<RectTransform>();
            itemEffect = item.AddComponent<ItemEffect>();
            itemEffect.index = bagWindow.ItemsCount();
            item.transform.localScale = Vector3.one;
            button = item.GetComponent<Button>();
            equipmentIcon = item.transform.Find("EquipmentIcon").GetComponent<Image>();
            equipmentIcon.sprite = Resources.Load("Art/EquipmentIcon/" + equipment.iconPath, typeof(Sprite)) as Sprite;
            value = item.transform.Find("Value").GetComponent<Text>();
            level = item.transform.Find("Level").GetComponent<Text>();
            level.text = "Lv " + equipment.level;
            atrributeIcon = item.transform.Find("AtrributeIcon").GetComponent<Image>();
            // Weapons and books show atk with the atk icon; every other part shows hp with the hp
            // icon.
            if (equipment.part == (int)CharacterPart.Weapon || equipment.part == (int)CharacterPart.Book)   //武器和书
            {
                this.value.text = "+" + equipment.atk;
                atrributeIcon.sprite = Resources.Load("UI/UIWidget/BagWidget/atk", typeof(Sprite)) as Sprite;
            }
            else
            {
                this.value.text = "+" + equipment.hp;
                atrributeIcon.sprite = Resources.Load("UI/UIWidget/BagWidget/hp", typeof(Sprite)) as Sprite;
            }
        }

        /// <summary>
        /// Builds the worn-item card under root at its local origin, without a sell button, so
        /// price and rTransform stay unset. A null e gives an empty slot: a quality1 background
        /// with no text or icon set and no level field.
        /// </summary>
        public BagItem(Equipment e, GameObject root)
        {
            equipment = e;
            if (equipment == null)
            {
                item = Resources.Load("Prefabs/Item") as GameObject;
                item = GameObject.Instantiate(item);
                item.name = "Item";
                item.transform.SetParent(root.transform);
                itemBk = item.GetComponent<Image>();
                itemBk.sprite = Resources.Load("UI/UIWidget/BagWidget/quality1", typeof(Sprite)) as Sprite;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                button = item.GetComponent<Button>();
                equipmentIcon = item.transform.Find("EquipmentIcon").GetComponent<Image>();
                value = item.transform.Find("Value").GetComponent<Text>();
                atrributeIcon = item.transform.Find("AtrributeIcon").GetComponent<Image>();
                return;
            }
            item = Resources.Load("Prefabs/Item") as GameObject;
            item = GameObject.Instantiate(item);
            item.name = "Item";
            item.transform.Find("Name").GetComponent<Text>().text = e.name;
            item.transform.Find("Description").GetComponent<Text>().text = e.descreption;
            if (equipment.part == (int)CharacterPart.Book)   //书
            {
                string[] icons = equipment.skillMould.Split(',');
                skillIcons = item.transform.Find("SkillIcons").gameObject;
                for (int i = 0; i < 4; i++)
                {
                    GameObject go = skillIcons.transform.GetChild(i).gameObject;
                    Image skillIcon = skillIcons.transform.GetChild(i).GetComponent<Image>();
                    skillIcon.sprite = SpriteManager.Instance.GetSprite(SpriteType.DiceIcon, icons[i]);
                }
            }
            else
            {
                item.transform.Find("PassiveSkill").GetComponent<Text>().text = e.passiveSkillDescription;
                if (equipment.setType != 0)
                {
                    item.transform.Find("SetSkill1").GetComponent<Text>().text = "(" + equipment.setNum + "/3)" + equipment.setSkillDescreption1;
                    item.transform.Find("SetSkill2").GetComponent<Text>().text = "(" + equipment.setNum + "/3)" + equipment.setSkillDescreption2;
                    UpdateSetTextColor();
                }
                else
                {
                    item.transform.Find("SetSkill1").GetComponent<Text>().text = string.Empty;
                    item.transform.Find("SetSkill2").GetComponent<Text>().text = string.Empty;
                }
            }
            item.transform.SetParent(root.transform);
            itemBk = item.GetComponent<Image>();
            itemBk.sprite = Resources.Load("UI/UIWidget/BagWidget/quality" + e.quality, typeof(Sprite)) as Sprite;
            // The worn card sits at root's origin rather than at a list row position.
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            button = item.GetComponent<Button>();
            equipmentIcon = item.transform.Find("EquipmentIcon").GetComponent<Image>();
            equipmentIcon.sprite = Resources.Load("Art/EquipmentIcon/" + equipment.iconPath, typeof(Sprite)) as Sprite;
            value = item.transform.Find("Value").GetComponent<Text>();
            level = item.transform.Find("Level").GetComponent<Text>();
            level.text = "Lv " + equipment.level;
            atrributeIcon = item.transform.Find("AtrributeIcon").GetComponent<Image>();
            if (equipment.part == (int)CharacterPart.Weapon || equipment.part == (int)CharacterPart.Book)   //武器和书
            {
                this.value.text = "+" + equipment.atk;
                atrributeIcon.sprite = Resources.Load("UI/UIWidget/BagWidget/atk", typeof(Sprite)) as Sprite;
            }
            else
            {
                this.value.text = "+" + equipment.hp;
                atrributeIcon.sprite = Resources.Load("UI/UIWidget/BagWidget/hp", typeof(Sprite)) as Sprite;
            }
        }

        public Equipment Equipment
        {
            get
            {
                return equipment;
            }
        }

        public GameObject Item
        {
            get
            {
                return item;
            }
        }

        /// <summary>
        /// Refreshes an existing card for a new item. A null e is stored but returns at once,
        /// leaving the old visuals on screen.
        /// </summary>
        public void UpdateEquipmentInfo(Equipment e)
        {
            equipment = e;
            if (equipment == null)
            {
                return ;
            }
            // Called before setNum is read by the set lines and by UpdateSetTextColor below.
            equipment.GetSetNumber();
            item.transform.Find("Name").GetComponent<Text>().text = e.name;
            item.transform.Find("Description").GetComponent<Text>().text = e.descreption;
            if (equipment.part == (int)CharacterPart.Book)   //书
            {
                string[] icons = equipment.skillMould.Split(',');
                skillIcons = item.transform.Find("SkillIcons").gameObject;
                for (int i = 0; i < 4; i++)
                {
                    GameObject go = skillIcons.transform.GetChild(i).gameObject;
                    Image skillIcon = skillIcons.transform.GetChild(i).GetComponent<Image>();
                    skillIcon.sprite = SpriteManager.Instance.GetSprite(SpriteType.DiceIcon, icons[i]);
                }
            }
            else
            {
                item.transform.Find("PassiveSkill").GetComponent<Text>().text = e.passiveSkillDescription;
                if (equipment.setType != 0)
                {
                    item.transform.Find("SetSkill1").GetComponent<Text>().text = "(" + equipment.setNum + "/3)" + equipment.setSkillDescreption1;
                    item.transform.Find("SetSkill2").GetComponent<Text>().text = "(" + equipment.setNum + "/3)" + equipment.setSkillDescreption2;
                    UpdateSetTextColor();
                }
                else
                {
                    item.transform.Find("SetSkill1").GetComponent<Text>().text = string.Empty;
                    item.transform.Find("SetSkill2").GetComponent<Text>().text = string.Empty;
                }
            }
            itemBk = item.GetComponent<Image>();
            itemBk.sprite = Resources.Load("UI/UIWidget/BagWidget/quality" + e.quality, typeof(Sprite)) as Sprite;
            equipmentIcon.sprite = Resources.Load("Art/EquipmentIcon/" + equipment.iconPath, typeof(Sprite)) as Sprite;
            atrributeIcon = item.transform.Find("AtrributeIcon").GetComponent<Image>();
            if (equipment.part == (int)CharacterPart.Weapon || equipment.part == (int)CharacterPart.Book)   //武器和书
            {
                this.value.text = "+" + equipment.atk;
                atrributeIcon.sprite = Resources.Load("UI/UIWidget/BagWidget/atk", typeof(Sprite)) as Sprite;
            }
            else
            {
                this.value.text = "+" + equipment.hp;
                atrributeIcon.sprite = Resources.Load("UI/UIWidget/BagWidget/hp", typeof(Sprite)) as Sprite;
            }
            level.text = "Lv " + equipment.level;
        }

        /// <summary>
        /// Colours the two set lines by setNum: 1 greys both, 2 greens only the first, 3 greens
        /// both; any other value leaves the colours as they were.
        /// </summary>
        private void UpdateSetTextColor()
        {
            if (equipment.setNum == 1)
            {
                item.transform.Find("SetSkill1").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                item.transform.Find("SetSkill2").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            else if (equipment.setNum == 2)
            {
                item.transform.Find("SetSkill1").GetComponent<Text>().color = new Color(0.2f, 0.8f, 0, 1f);
                item.transform.Find("SetSkill2").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
            else if (equipment.setNum == 3)
            {
                item.transform.Find("SetSkill1").GetComponent<Text>().color = new Color(0.2f, 0.8f, 0, 1);
                item.transform.Find("SetSkill2").GetComponent<Text>().color = new Color(0.2f, 0.8f, 0, 1);
            }
        }

        /// <summary>
        /// Hides sell and shows price labelled with salePrice, e.g. '150'.
        /// </summary>
        void ShowPriceButton()   //首先显示 price ，然后点击之后进行出售操作
        {
            Valmevia.SoundManager.Instance.PlayAudio("SE/button_enter");
            sell.gameObject.SetActive(false);
            price.gameObject.SetActive(true);
            price.GetComponentInChildren<Text>().text = equipment.salePrice.ToString();
        }

        /// <summary>
        /// Row index i sits at y = -70 - 110*i, e.g. index 2 at -290. It reads rTransform, so it
        /// works only on rows made by the BagWindow constructor.
        /// </summary>
        public void UpdateItemPosition(int index)
        {
            rTransform.localPosition = new Vector3(0, -70 - 110 * index, 0);
        }
    }

    /// <summary>
    /// Bag screen for one slot. bagItems holds the visible rows in order, and that order sets each
    /// row's vertical position.
    /// </summary>
    public class BagWindow : Window
    {
        RectTransform bag;
        GameObject back;   //返回按钮
        GameObject gemstone;    //宝石  跳转充值界面
        List<BagItem> bagItems = new List<BagItem>();
        CharacterPlayer player;
        /// <summary>
        /// Slot number as a string, copied from EquipmentWindow.part. It is converted to int to
        /// index hasNew and Equipments, and OpenBag compares it with each data entry's part.
        /// </summary>
        string part;
        BagItem currentEquipment;

        GameObject box;
        Slider playerHp;
        Text playerAtkText;

        Text diamondNum;

        /// <summary>
        /// Rows still to flag as new during the current OpenBag; ShowCurrentEquipment sets it and
        /// AddEquipment counts it down.
        /// </summary>
        int newNumber;

        public RectTransform Bag
        {
            get
            {
                return bag;
            }
        }

        /// <summary>
        /// Caches the UI parts and the player entity once; every later method uses this player
        /// except UpdatePlane, which looks it up again.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            gemstone = transform.Find("Top/gemstone").gameObject;
            diamondNum = transform.Find("Top/gemstone/Number").GetComponent<Text>();
            gemstone.GetComponent<Button>().onClick.AddListener(() =>
           {
               OpenRechargeWindow();
           });
            box = transform.Find("Top/Box").gameObject;
            playerHp = transform.Find("Top/PlayerHp").GetComponent<Slider>();
            playerAtkText = transform.Find("Top/attack/Text").GetComponent<Text>();
            back = transform.Find("back").gameObject;
            Valmevia.EventTriggerListener.Get(back).onClick = BackEquipmentWindow;
            player = EntityManager.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            bag = transform.Find("Bag/Panel").GetComponent<RectTransform>();
            Clear();
        }

        /// <summary>
        /// ShowCurrentEquipment must come before OpenBag: it sets part and newNumber, which OpenBag
        /// and AddEquipment read.
        /// </summary>
        void OnEnable()
        {
            UpdatePlane();
            ShowCurrentEquipment();
            OpenBag();
        }

        void Update()
        {
            
        }

        void ShowCurrentEquipment()
        {
            part = EquipmentWindow.part;
            GameObject Root = GameObject.Find("CurrentEquipmentRoot");
            // Takes this slot's new-item count and zeroes it, so the new marks show only on this
            // opening.
            newNumber = player.hasNew[System.Convert.ToInt32(part)];   //包裹新装备的数量
            player.hasNew[System.Convert.ToInt32(part)] = 0;
            // The worn-slot display is created anew on every opening, so the previous one is
            // destroyed here to avoid stacking copies.
            if (currentEquipment != null)
                GameObject.Destroy(currentEquipment.Item);
            // player.Equipments holds the worn item for each slot, and a null entry gives the
            // empty-slot card. The button is disabled so clicking the worn item does nothing.
            currentEquipment = new BagItem(player.Equipments[System.Convert.ToInt32(part)], Root);
            currentEquipment.button.enabled = false;
        }

        /// <summary>
        /// Matches the EventTriggerListener click signature; ReplaceEquipment calls it with null
        /// after equipping.
        /// </summary>
        void BackEquipmentWindow(GameObject go)
        {
           Valmevia.SoundManager.Instance.PlayAudio("SE/button_back");
            WindowManager.Instance.CloseWindow(WindowID.BagWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.EquipmentWindow);
        }

        public void OpenRechargeWindow()
        {
           Valmevia.SoundManager.Instance.PlayAudio("SE/button_enter");
            WindowManager.Instance.CloseWindow(WindowID.MainWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.RechargeWindow);
        }


        /// <summary>
        /// Order matters: the entry leaves player.items and bagItems first, the remaining rows are
        /// repositioned, then the card is destroyed and salePrice is added to Diamond before the
        /// top bar refreshes.
        /// </summary>
        void SellEquipment(BagItem bagItem)
        {
            Valmevia.SoundManager.Instance.PlayAudio("SE/sold");
            string index = bagItem.Equipment.index.ToString();
            string level = bagItem.Equipment.level.ToString();
            // Rebuilds the inventory code, e.g. index 12 and level 5 give '0012,005'.
            index = index.PadLeft(4, '0');
            level = level.PadLeft(3, '0');
            index = index + ',' + level;
            // Removes 9 characters: the 8-character code plus its trailing '|'. The code must be
            // present, because IndexOf returns -1 otherwise and Remove would throw.
            player.items = player.items.Remove(player.items.IndexOf(index), 9);
            bagItems.Remove(bagItem);
            // The rows below move up one place and the panel shrinks by one row, as AddEquipment grows it.
            if (ItemsCount() > 0)
                bag.offsetMin = new Vector2(bag.offsetMin.x, bag.offsetMin.y + 110);
            UpdateItemPosition();
            // bagItem.Equipment can still be read after this, since Destroy acts only on the
            // GameObject.
            GameObject.Destroy(bagItem.Item);
            player.Diamond += bagItem.Equipment.salePrice;
            UpdatePlane();
        }


        /// <summary>
        /// Appends a row. The panel's lower edge is set from the row count before the add, e.g.
        /// with 2 rows already it becomes -220, which leaves room for the third row at y -290. The
        /// click handlers capture this bagItem, so each row equips or sells itself.
        /// </summary>
        void AddEquipment(BagItem bagItem)
        {
            // The first newNumber rows added get newIcon. OpenBag adds from the end of
            // player.items backwards, so these are the entries nearest the end.
            if (newNumber > 0)
            {
                bagItem.Item.transform.Find("newIcon").gameObject.SetActive(true);
                newNumber--;
            }
            else
            {
                bagItem.Item.transform.Find("newIcon").gameObject.SetActive(false);
            }
            // These are absolute values, so a panel size left from an earlier opening is
            // overwritten on the first add.
            bag.offsetMax = new Vector2(bag.offsetMax.x, 0);
            bag.offsetMin = new Vector2(bag.offsetMin.x, -110 * ItemsCount());
            bagItems.Add(bagItem);
            UpdateItemPosition();
            bagItem.button.onClick.AddListener(() =>
            {
                ReplaceEquipment(bagItem);
            });
            bagItem.price.onClick.AddListener(() =>     //出售装备
            {
                SellEquipment(bagItem);
            });
        }

        void UpdateItemPosition()
        {
            for (int i = 0; i < bagItems.Count; i++)
            {
                bagItems[i].UpdateItemPosition(i);
            }
        }

        public int ItemsCount()
        {
            return bagItems.Count;
        }

        /// <summary>
        /// Rebuilds all rows from player.items. Splitting on '|' leaves an empty last element after
        /// the trailing separator, so the loop starts at Length-2 and walks backwards, which lists
        /// later entries first.
        /// </summary>
        public void OpenBag()
        {
            Clear();
            string[] inventory = player.items.Split('|');
            for (int i = inventory.Length - 2; i >= 0; i--)
            {
                string[] info = inventory[i].Split(',');
                string index = info[0];
                string level = info[1];
                // Stored indexes are one-based and EquipmentData is zero-based, so '0012' reads
                // entry 11.
                int equipmentId = Convert.ToInt32(index) - 1;
                int equipmentLevel = Convert.ToInt32(level);
                Equipment equipment;
                // Only entries for the slot being browsed become rows.
                if (OpenDatabase.EquipmentData[equipmentId].part == part)
                {
                    equipment = new Equipment(OpenDatabase.EquipmentData[equipmentId], equipmentLevel);
                    AddEquipment(new BagItem(equipment, this));
                }
            }
        }

        /// <summary>
        /// Swaps this window for BonusWindow.
        /// </summary>
        void OpenBonusWindow(GameObject go)
        {
            WindowManager.Instance.CloseWindow(WindowID.BagWindow, false);
            WindowManager.Instance.OpenWindow(WindowID.BonusWindow);
        }

        /// <summary>
        /// Destroys each row's GameObject and empties the list; OpenBag calls this first so
        /// reopening never stacks duplicate rows.
        /// </summary>
        void Clear()
        {
            foreach (BagItem bagItem in bagItems)
            {
                GameObject.Destroy(bagItem.Item);
            }
            bagItems.Clear();
        }
       
        /// <summary>
        /// 'null' is a default that marks a missing key: on the first run an empty inventory is
        /// stored and used instead.
        /// </summary>
        void LoadBag()
        {
            player.items = PlayerPrefs.GetString("items","null");
            if (player.items == "null")
            {
                PlayerPrefs.SetString("items", string.Empty);
                player.items = string.Empty;
            }
        }

        void WriteBag()
        {
        }

        /// <summary>
        /// Equips the clicked row's item in its part's slot. index is the part number; it picks
        /// both the player.Equipments slot and the PlayerPrefs key. Each branch saves the slot code
        /// and returns to EquipmentWindow.
        /// </summary>
        void ReplaceEquipment(BagItem item)
        {
            Valmevia.SoundManager.Instance.PlayAudio("SE/button_equip");
            int index = item.Equipment.part;
            if (player.Equipments[index] == null) //没有装备  直接穿上
            {
                string itemIndex = item.Equipment.index.ToString();
                string itemLevel = item.Equipment.level.ToString();
                itemIndex = itemIndex.PadLeft(4, '0');
                itemLevel = itemLevel.PadLeft(3, '0');
                itemIndex = itemIndex + ',' + itemLevel;
                // Empty slot: the item's code plus its '|' (9 characters) is cut from
                // player.items, and nothing goes back into the inventory.
                player.items = player.items.Remove(player.items.IndexOf(itemIndex), 9);               
                item.Equipment.Equip(player);
                switch (index)
                {
                    case (int)CharacterPart.Weapon:
                        PlayerPrefs.SetString("weapon", itemIndex);
                        break;
                    case (int)CharacterPart.Head:
                        PlayerPrefs.SetString("head", itemIndex);
                        break;
                    case (int)CharacterPart.Body:
                        PlayerPrefs.SetString("body", itemIndex);
                        break;
                    case (int)CharacterPart.Book:
                        PlayerPrefs.SetString("book", itemIndex);
                        break;
                }
                PlayerPrefs.Save();
                BackEquipmentWindow(null);
                return;
            }
            // Occupied slot: builds the codes of the worn item and of the clicked item, e.g.
            // '0003,010' and '0012,005'.
            string tmpIndex = player.Equipments[index].index.ToString();
            string tmpLevel = player.Equipments[index].level.ToString();
            tmpIndex = tmpIndex.PadLeft(4, '0');
            tmpLevel = tmpLevel.PadLeft(3, '0');
            tmpIndex = tmpIndex + ',' + tmpLevel;

            string equipmentIndex = item.Equipment.index.ToString();
            string equipmentLevel = item.Equipment.level.ToString();
            equipmentIndex = equipmentIndex.PadLeft(4, '0');
            equipmentLevel = equipmentLevel.PadLeft(3, '0');
            equipmentIndex = equipmentIndex + ',' + equipmentLevel;

            // The pattern holds only digits and a comma, so it matches literally. Replace with
            // count 1 swaps just the first match, which puts the worn item into the inventory at
            // the clicked item's place.
            Regex regex = new Regex(equipmentIndex);
            player.items = regex.Replace(player.items, tmpIndex, 1);

            // The worn item is taken off before the new one is put on in the same slot.
            player.Equipments[index].Disarm(player);
            item.Equipment.Equip(player);
            switch (index)
            {
                case (int)CharacterPart.Weapon:
                    PlayerPrefs.SetString("weapon", equipmentIndex);
                    break;
                case (int)CharacterPart.Head:
                    PlayerPrefs.SetString("head", equipmentIndex);
                    break;
                case (int)CharacterPart.Body:
                    PlayerPrefs.SetString("body", equipmentIndex);
                    break;
                case (int)CharacterPart.Book:
                    PlayerPrefs.SetString("book", equipmentIndex);
                    break;
            }
            PlayerPrefs.Save();
            BackEquipmentWindow(null);
        }

        /// <summary>
        /// Refreshes the top bar from a fresh player lookup and does nothing if no player is found.
        /// The bar fill is CurrHP/Hp, e.g. 30 of 120 gives 0.25 and the label '30/120'.
        /// </summary>
        public void UpdatePlane()
        {
            CharacterPlayer player = EntityManager.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            if (player != null)
            {
                playerHp.value = ((float)player.CurrHP / (float)player.Attribute.Hp);  //血条进度
                playerHp.GetComponentInChildren<Text>().text = player.CurrHP.ToString() + '/' + player.Attribute.Hp;
                playerAtkText.text = player.Attribute.Atk.ToString();
                diamondNum.text = player.Diamond.ToString();
            }
        }
    }
}
