/*
 * Each frame it fades a list item and pushes it sideways based on its vertical world distance from
 * y = 0, which gives a carousel look. Items within 0.8 units of the centre line move to the front
 * and show their sell button. Awake takes the two buttons under SellButton, and Start caches the
 * child images and texts used for fading.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cloud
{
    public class ItemEffect : MonoBehaviour
    {
        public int index; //序号
        float border, distance;
        Image[] images; //子节点中背景图片
        Text[] texts; //子节点中文本
        RectTransform rTransform; //此物体transform
        GameObject sellButton; //出售按钮
        Button sell; //出售按钮
        public Button price; //圆形金币按钮
        void Awake()
        {
            sellButton = transform.Find("SellButton").gameObject;
            // Inactive children are included. The first button found becomes sell and the second
            // becomes price, so at least two are needed.
            Button[] b = sellButton.GetComponentsInChildren<Button>(true);
            sell = b[0];
            price = b[1];
        }

        // Use this for initialization
        void Start()
        {
            images = GetComponentsInChildren<Image>(true);
            texts = GetComponentsInChildren<Text>(true);
            rTransform = gameObject.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {

            //获取到此Item中心点到中心线的距离,重合即为0
            distance = Mathf.Abs(transform.position.y);
            //判断是否移动到物体中心附近
            if (distance < 0.8f)
            {
                // As the last sibling, this item draws above its neighbours.
                transform.SetAsLastSibling();
                if (sellButton.gameObject.activeInHierarchy == false)
                {
                    sellButton.gameObject.SetActive(true);
                    sell.gameObject.SetActive(true);
                    // Each time the panel reappears it shows the sell button and hides the price
                    // button.
                    price.gameObject.SetActive(false);
                }
            }
            else
            {
                if (sellButton.gameObject.activeInHierarchy == true)
                    sellButton.gameObject.SetActive(false);
            }
            // A distance of 0 gives 1 and 4 gives 0. For example, 2 gives 0.5, which means half
            // alpha and an x offset of 115. Beyond 4 the value becomes negative.
            distance = 1f - (distance / 4f);//返回0到1的值

            //根据distance值来动态设置物体

            //水平偏移
            rTransform.localPosition = new Vector3((1f - distance) * 230f, rTransform.localPosition.y, rTransform.localPosition.z);

            //透明度
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, distance);
            }
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].color = new Color(images[0].color.r, images[0].color.g, images[0].color.b, distance);
            }

        }
    }
}
