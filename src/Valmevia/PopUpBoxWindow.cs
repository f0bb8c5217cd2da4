/*
 * Builds a two-button popup with a content label. On wake it caches the Left and Right button
 * transforms and the Content text, then instantiates a SelectItem widget under itself. ShowContent
 * replaces the message text.
 */
using Cloud;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Valmevia
{
    public class PopUpBoxWindow : Window
    {
        public Action onClickOK;
        public Action onCancel;
        RectTransform[] btnSelecTransform = new RectTransform[2];
        Text contenText;
        int index = 1;
        protected override void OnAwake()
        {
            btnSelecTransform[0] = transform.Find("Left").GetComponent<RectTransform>();
            btnSelecTransform[1] = transform.Find("Right").GetComponent<RectTransform>();
            contenText = transform.Find("Content").GetComponent<Text>();


            // Loads the "SelectItem" prefab from "UI/UIWidget/" through ResourcesManager and
            // clones it. Passing false to SetParent keeps the clone's local layout relative to
            // this window.
            GameObject selectItem = GameObject.Instantiate(Singleton<ResourcesManager>.Instance.GetResource<GameObject>("SelectItem", "UI/UIWidget/"));
            selectItem.transform.SetParent(transform,false);

        }

        public override void Open(object[] args)
        {
            // Forwards args to the base Open.
            base.Open(args);
        }

        public void ShowContent(string  str)
        {
            contenText.text = str;
        }
    }
}
