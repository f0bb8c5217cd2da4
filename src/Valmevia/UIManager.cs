using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace Valmevia
{
    public class UIManager : MonoSingleton<UIManager>
    {
        private GameObject fadePanel;
        Sequence fadeSequence;
        Tweener fadeTweener;

        /// <summary>
        /// Only one fade panel is tracked. An existing panel's tween is completed, which runs its
        /// callback, then the panel is made transparent and destroyed after 3 s.
        /// </summary>
        public GameObject CreateFadePanel(GameObject parent, Color color, float toAlpha, float timeSec, Action onComplete, bool autoKill = false)
        {
            if (fadePanel != null)
            {
                // The callback may drop fadePanel (RemoveFadePanel), so the old panel is kept here.
                GameObject oldPanel = fadePanel;
                fadeTweener.Complete();
                oldPanel.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                UnityEngine.Object.Destroy(oldPanel, 3f);
            }
            fadeSequence = DOTween.Sequence();
            // With a null parent no panel is made, onComplete is never called, and the previous
            // panel reference is returned.
            if (parent != null)
            {
                fadePanel = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/FadePanel"));
                fadePanel.transform.SetParent(parent.transform, false);

                Image img = fadePanel.GetComponent<Image>();
                img.color = color;
                // Only alpha is tweened; the RGB of color stays as given.
                fadeTweener = DOTween.ToAlpha(() => img.color, delegate (Color val)
                {
                    img.color = val;
                }, toAlpha, timeSec).OnComplete(delegate ()
                {
                    onComplete();
                });

                fadeSequence.Play();
            }
            return fadePanel;
        }

        public void RemoveFadePanel()
        {
            if (fadePanel)
            {
                // Destruction is delayed 3 s, but the reference is dropped at once, so a new panel
                // can be created meanwhile.
                UnityEngine.Object.Destroy(fadePanel, 3f);
                fadePanel = null;
            }
        }
    }
}
