/*
 * Runs the in-maze heads-up display and hands off to the other game windows. When it wakes, it
 * registers itself with MainManager, caches its widgets and the player entity, and wires the box,
 * gemstone and equipment buttons. Each time it is enabled, it restarts background music,
 * re-enables click handling and camera control, refreshes the maze label and player stats, and
 * then starts a delayed smoke dispersal. UpdatePlane copies the player's HP, attack, anger and
 * diamonds into the sliders and labels, and it shows the new-item marker. Each navigation handler
 * plays the enter sound and swaps this window for its target through WindowManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

namespace Cloud
{
    /// <summary>
    /// Holds the UI references for one effect entry; it has no behaviour of its own.
    /// </summary>
    public class EffectItem
    {
        public Text title;
        public Image lockImg;
        public Image selectImg;
        public Image buyImg;
        public Image titleBg;
    }
}
namespace Cloud
{
    using Valmevia;

    public class MainWindow : Window
    {
        private Slider Anger;
        private GameObject angerFull;
        private Slider playerHp;
        private Text playerAtkText;
        private GameObject equipment;
        private GameObject box;
        private GameObject gemstone;
        private Text mazeID;

        public Text MazeID {
            get { return mazeID; }
        }


        CharacterPlayer player;
        Text diamondNum;
        Image newIcon;
        protected override void OnAwake()
        {
            // Registering first lets any code that holds MainManager reach this window while the
            // rest of the setup runs.
            MonoSingleton<MainManager>.Instance.MainWindow = this;
            mazeID = transform.Find("MazeID").GetComponent<Text>();
            // GameObject.Find searches the whole scene by path, unlike the transform.Find calls,
            // so this label is not limited to this window's children.
            diamondNum = GameObject.Find("Top/gemstone/Number").GetComponent<Text>();
            gemstone = transform.Find("Top/gemstone").gameObject;
            Anger = transform.Find("Anger").GetComponent<Slider>();
            angerFull = transform.Find("Anger/Full").gameObject;
            playerHp = transform.Find("Top/PlayerHp").GetComponent<Slider>();
            playerAtkText = transform.Find("Top/attack/Text").GetComponent<Text>();
            equipment = transform.Find("Equip").gameObject;
            newIcon = GameObject.Find("Equip/text_001").GetComponent<Image>();
            box = GameObject.Find("Top/Box");
            // The player is looked up only once, here. If it is not a CharacterPlayer at this
            // point, UpdatePlane silently does nothing for the life of the window.
            player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
            EventTriggerListener.Get(box).onClick = OpenBonusWindow;
            MonoSingleton<WindowManager>.Instance.EventSystem.enabled = true;
            equipment.GetComponent<Button>().onClick.AddListener(() => { OpenEquipmentWindow(); });
            EventTriggerListener.Get(gemstone).onClick = OpenRechargeWindow;
            // The panel is filled once at wake, and OnEnable fills it again on every later show.
            UpdatePlane();
        }

        void OnEnable()
        {
            // Passes the current maze's bgm to StopAllBGM, and then MainManager starts playback
            // again.
            MonoSingleton<SoundManager>.Instance.StopAllBGM(MonoSingleton<MainManager>.Instance.MazeAttribute.bgm);
            MonoSingleton<MainManager>.Instance.PlayBGM();

            GameObject.Find("GameApp").GetComponent<Click>().enabled = true;
            // The camera controller is optional, so it is enabled only when the component exists.
            if (GameObject.Find("Camera").GetComponent<CameraController>())
                GameObject.Find("Camera").GetComponent<CameraController>().enabled = true;
            UpdateMazeID();
            UpdatePlane();
            // A new coroutine starts on every enable, so repeated show and hide cycles each
            // schedule a dispersal check.
            StartCoroutine(DisperseSomke());
        }

        void Update()
        {

        }

        IEnumerator DisperseSomke() {
            // Waits 0.8 seconds of scaled time before the check runs, so it is delayed further if
            // Time.timeScale is reduced.
            yield return new WaitForSeconds(0.8f);
            if (MonoSingleton<MainManager>.Instance.currPosition != MonoSingleton<MainManager>.Instance.center) {
                MonoSingleton<MainManager>.Instance.DisperseSmoke();
            }
        }

        public void UpdateMazeID() {
            // Builds the label as "chapter-maze"; for example, chapterID 2 and mazeID 5 give
            // "2-5".
            MazeID.text = MonoSingleton<MainManager>.Instance.MazeAttribute.chapterID + "-" + MonoSingleton<MainManager>.Instance.MazeAttribute.mazeID;
        }

        private void ShowNewIcon() {
            // Only the first four hasNew slots are checked. The first slot above zero makes the
            // icon opaque and returns early.
            for (int i = 0; i < 4; i++)
            {
                if (player.hasNew[i] > 0)
                {
                    newIcon.color = new Color(1, 1, 1, 1);
                    return;
                }
            }
            // Hides the icon through alpha 0 rather than SetActive, so its object stays active.
            newIcon.color = new Color(1, 1, 1, 0);
        }

        public void UpdatePlane() {
            if (player != null) {
                // Multiplying by 1f makes the division floating-point; for example, CurrHP 45 and
                // Hp 60 give 0.75 on the slider and the label "45/60".
                playerHp.value = (player.CurrHP * 1f) / player.Attribute.Hp;
                playerHp.GetComponentInChildren<Text>().text = player.CurrHP.ToString() + '/' + player.Attribute.Hp;
                playerAtkText.text = player.Attribute.Atk.ToString();
                // Anger is treated as a 0 to 100 scale, so 40 fills the slider to 0.4.
                Anger.value = (player.Attribute.Anger * 1f) / 100f;
                // The full-anger effect shows only at exactly 100, so any other value hides it.
                if (player.Attribute.Anger == 100)
                {
                    angerFull.SetActive(true);
                }
                else {
                    angerFull.SetActive(false);
                }
                diamondNum.text = player.Diamond.ToString();
                ShowNewIcon();
            }
        }

        /// <summary>
        /// The GameObject parameter matches the EventTriggerListener onClick signature that this
        /// handler is assigned to.
        /// </summary>
        public void OpenRechargeWindow(GameObject go) {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_enter");
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.MainWindow, false);
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.RechargeWindow);
        }

        public void OpenStoreWindow(GameObject go)
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_enter");
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.MainWindow, false);
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.StoreWindow);
        }

        private void OpenEquipmentWindow()
        {
            Debug.Log("OpenEquipmentWindow");
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_enter");
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.EquipmentWindow);
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.MainWindow,false);
        }
        public void OpenBonusWindow(GameObject go)
        {
            MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_enter");
            MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.BonusWindow);
            MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.MainWindow, false);
        }
        /// <summary>
        /// Ignores args and calls the parameterless base Open.
        /// </summary>
        public override void Open(object[] args)
        {
            base.Open();
        }

        private bool OnUnLockEffect(params object[] args)
        {
            return false;
        }

        protected override void Close()
        {
            base.Close();
        }
    }
}
