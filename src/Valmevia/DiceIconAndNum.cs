/*
 * Two small views for dice: DiceIcon shows a Dice's number and picks its face and skill sprites
 * from SpriteManager, and DiceNum shows a number on a TextMesh. Both cache their components in
 * Awake, which has to run before they are set, and Clear destroys their GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Valmevia
{
    public class DiceIcon : MonoBehaviour
    {
        Image diceImage;
        Image skillImage;
        Dice dice;
        Text num;
        /// <summary>
        /// Expects the number Text as child 0 and the skill Image as child 1.
        /// </summary>
        private void Awake()
        {
            diceImage = transform.GetComponent<Image>();
            skillImage = transform.GetChild(1).GetComponent<Image>();
            num = transform.GetChild (0).GetComponent<Text> ();

        }
        public Dice GetDice()
        {
            return dice;
        }
        public void SetDice(Dice dice)
        {
            this.dice = dice;
            Sprite tex = null;
            Sprite skilltex = null;
            string sprname, sprSkillName;

            num.text = dice.Num.ToString ();
            // Sprite names follow Dice_<number>_<skill code>, with code 0 for no skill: a 3
            // without a skill gives "Dice_3_0" and skill sprite "0".
            if (dice.Skill == null)
            {
                sprname = "Dice_" + dice.Num + "_0";
                sprSkillName = "0";
            }
            else
            {
				
				// The skill's runtime type name is parsed as a skillEnum member; for an int-based
				// enum the boxed value's hash code is its integer value.
				sprname = "Dice_" + 
					dice.Num + "_" 
					+System.Enum.Parse (typeof(skillEnum),dice.Skill.GetType().ToString()).GetHashCode();
				sprSkillName =   System.Enum.Parse (typeof(skillEnum),dice.Skill.GetType().ToString()).GetHashCode().ToString();
            }
            tex = MonoSingleton<SpriteManager>.Instance.GetSprite(SpriteType.DiceIcon, sprname);
            skilltex = MonoSingleton<SpriteManager>.Instance.GetSprite(SpriteType.DiceIcon, sprSkillName);

            diceImage.sprite = tex;
            skillImage.sprite = skilltex;
        }
        public void Clear()
        {
            Destroy(gameObject);
        }
    }
    public class DiceNum: MonoBehaviour
    {
        private TextMesh textMesh;
        private void Awake()
        {
            textMesh = transform.GetComponent< TextMesh>();
        }
        public void SetNum(int num)
        {
            textMesh.text = num.ToString();
        }
        public void Clear()
        {
            Destroy(gameObject);
        }
        public void Show()
        {
            // textMesh sits on this same object, so this shows or hides the whole DiceNum.
            textMesh.gameObject.SetActive(true);
        }
        public void Hide()
        {
            textMesh.gameObject.SetActive(false);

        }
    }
}
