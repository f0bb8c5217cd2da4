/*
 * Drives a bar by setting fillImage's width to a share of fillMaxValue: with maxValue 1 and
 * fillMaxValue 200, SetValue(0.25f) gives width 50.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Valmevia
{

    class SliderBar : MonoBehaviour
    {
        [SerializeField]
        Image backGround;
        [SerializeField]
        Image fillImage;
        [SerializeField]
        int maxValue = 1;
        [SerializeField]
        int minValue = 0;
        [SerializeField]
        float fillMaxValue;
        private void Awake()
        {
            if ( backGround == null || fillImage == null)
            {
                Debug.Log("图片不能为空");
                return;
            }
        }


        public void SetValue(float value)
        {
            // Values above maxValue are ignored and leave the bar as it was.
            if (value > maxValue)
            {
                return;
            }
            float per = value / maxValue;
            fillImage.rectTransform.sizeDelta = new Vector2(per*fillMaxValue, fillImage.rectTransform.rect.height);

        }

    }
}
