/*
 * Represents one die: its face count, an optional skill and the scene objects that display it. The
 * constructor takes the face count from DiceManager and copies a random skill from the character.
 * CreateView then loads a model named from both, adds a skill icon, a PlayerController for the
 * Roll and Attack animations, and a number widget showing RollNum. ReleaseView swaps in a breaking
 * effect and destroys the whole view after three seconds.
 */
using UnityEngine;

namespace Valmevia
{
    public class Dice
    {
        public GameObject rootGo;
        private int num;
        private Skill skill;
        private bool isUse;


        private GameObject diceModel;
        private GameObject skillIcon;
        private Sprite skillSprite;


        private PlayerController playerController;

        private DiceNum textDiceNum;

        public Dice(Character c)
        {
            num = DiceManager.Instance.GetDiceSurface();

            // Random.Range with integers excludes the upper bound, so one of skill slots 0 to 4 is
            // chosen. An empty slot leaves the die without a skill.
            var s = c.skills[UnityEngine.Random.Range(0, 5)];


            if (s == null)
            {
                return;
            }

            // Builds a new skill of the same type, passing the character to its constructor, so
            // the die does not share the character's skill instance.
            skill = (Skill)System.Activator.CreateInstance(s.GetType(), c);
        }

        public bool IsUse
        {
            get { return isUse; }
            set { isUse = value; }
        }

        public int RollNum
        {
            get; set;
        }


        public int Num
        {
            get { return num; }
            set { num = value; }
        }

        public Skill Skill
        {
            get { return skill; }
            set { skill = value; }
        }

        /// <summary>
        /// skillIcon only exists after CreateView has loaded a model, so this must be called after
        /// that.
        /// </summary>
        public void HideInfo()
        {
            skillIcon.SetActive(false);
            HideNum();
        }

        public bool hasSkill()
        {
            if (skill == null)
            {
                return false;
            }
            return true;
        }

        void Update()
        {

        }

        /// <summary>
        /// RollNum must be set beforehand, because the number widget is filled only once, here.
        /// </summary>
        public void CreateView(Transform pos)
        {
            if (rootGo == null)
            {
                rootGo = new GameObject("Dice");
                rootGo.transform.SetParent(pos, false);
            }

            if (skill != null)
            {
                // The model and icon are named from the face count and the numeric skillEnum value
                // whose name matches the skill's type name. A 6-face die with value 3 loads
                // "Dice_6_3"; a 6-face die with no skill loads "Dice_6_0".
                diceModel = ResourcesManager.Instance.GetResource<GameObject>(string.Concat("Dice_", num, "_", System.Enum.Parse(typeof(skillEnum), skill.GetType().ToString()).GetHashCode()), "Art/DiceModel/");
                skillSprite = SpriteManager.Instance.GetSprite(SpriteType.DiceIcon, System.Enum.Parse(typeof(skillEnum), skill.GetType().ToString()).GetHashCode().ToString());
            }
            else
            {
                diceModel = ResourcesManager.Instance.GetResource<GameObject>("Dice_" + num + "_0", "Art/DiceModel/");
                skillSprite = SpriteManager.Instance.GetSprite(SpriteType.DiceIcon, "0");
            }

            if (diceModel != null)
            {
                diceModel = GameObject.Instantiate(diceModel);
                diceModel.transform.SetParent(rootGo.transform, false);

                var dice = diceModel.transform.Find("skin/dice");

                skillIcon = new GameObject("SkillIcon");
                skillIcon.AddComponent<SpriteRenderer>().sprite = skillSprite;
                skillIcon.transform.SetParent(dice, false);

                skillIcon.transform.localPosition = new Vector3(0, 0.6f, -0.6f);
                skillIcon.transform.localScale = new Vector3(0.5f, 0.5f, 0f);

                // Roll and Attack go through this controller, so they need a model to have been
                // loaded.
                playerController = diceModel.AddComponent<PlayerController>();


                var go = GameObject.Instantiate(ResourcesManager.Instance.GetResource<GameObject>("DiceNum", "UI/UIWidget/"));

                textDiceNum = go.GetComponent<DiceNum>();

                go.transform.SetParent(dice, false);

                textDiceNum.SetNum(RollNum);

                ShowNum();

            }
        }


        /// <summary>
        /// Replaces the die model with the breaking effect under the same root.
        /// </summary>
        public void ShowDiceBreaking()
        {
            GameObject.Destroy(diceModel);
            diceModel = ResourcesManager.Instance.GetResource<GameObject>("DiceBreakingPivotAdjutment", "Art/Effect/skill/");

            if (diceModel != null)
            {
                diceModel = GameObject.Instantiate(diceModel);
                diceModel.transform.SetParent(rootGo.transform, false);
            }
        }

        public void AddRigidbody()
        {
            if (rootGo != null)
            {
                // With gravity off, the body moves only through forces or code.
                var rigid = rootGo.AddComponent<Rigidbody>();

                rigid.useGravity = false;
            }
        }

        /// <summary>
        /// The three-second delay lets the breaking effect play before the root and everything
        /// under it is destroyed. Nothing happens if no view was created.
        /// </summary>
        public void ReleaseView()
        {
            if (rootGo != null)
            {
                SoundManager.Instance.PlayAudio("SE/dicebreak", false);
                ShowDiceBreaking();
                //骰子销毁
                GameObject.Destroy(rootGo, 3f);
            }
        }

        public void ShowNum()
        {
            if (textDiceNum != null)
            {
                textDiceNum.Show();
            }
        }

        public void HideNum()
        {
            if (textDiceNum != null)
            {
                textDiceNum.Hide();
            }
        }

        public void Attack(System.Action action)
        {
            playerController.Rotate(action);
        }

        public void Roll(System.Action action)
        {
            playerController.Roll(action);
        }
    }
}
