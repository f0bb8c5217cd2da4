/*
 * Shows a UI art animation above other sprites and destroys it when it ends. Awake finds an
 * Animator on the object or its children and sets every child sprite to sorting order 60. Update
 * destroys the object once layer 0 has played past one full pass, whether or not the state loops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Valmevia
{
    public class UIArtEffect : MonoBehaviour
    {
        private Animator animator;

        void Awake()
        {
            animator = GetComponent<Animator>();
            if (animator == null)
            {
                animator = transform.GetComponentInChildren<Animator>();
            }

            var renderers = new List<SpriteRenderer>(GetComponentsInChildren<SpriteRenderer>());
            // Renderers that appear both in the first list and in a child's list are added twice
            // and just receive the same order again.
            for (int i = 0; i < transform.childCount; i++)
            {
                renderers.AddRange(new List<SpriteRenderer>(transform.GetChild(i).GetComponentsInChildren<SpriteRenderer>()));
            }

            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].sortingOrder = 60;
            }
        }

        void Update()
        {
            if (animator == null) return;
            var info = animator.GetCurrentAnimatorStateInfo(0);
            // Unlike AnimatEffect, this does not check info.loop, so a looping state also ends the
            // object after its first pass.
            if (info.normalizedTime > 1f)
            {
                Destroy(gameObject);
            }
        }

    }
}
