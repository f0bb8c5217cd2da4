/*
 * Shows a floating number through an Animator: SetText colours it green above zero, red below and
 * white at zero, then plays the state named after the UIHurtState. Right plays the Left animation
 * with the text mirrored by a negative x scale. Update destroys the object once layer 0 passes 90
 * percent of its state, then calls endAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Valmevia
{

    public class UIHurtText : MonoBehaviour
    {
        public Action endAction;
        Text hurText;
        Animator animator;
        void Awake()
        {
            hurText = transform.GetComponentInChildren<Text>();
            animator = transform.GetComponent<Animator>();
        }
        void Play(UIHurtState state)
        {
            if (animator != null)
            {
                animator.Play(state.ToString());
            }
        }
        public void SetText(int num, UIHurtState state)
        {

            hurText.text = num.ToString();
            if(num>0)
            {
                hurText.color = new Color(0, 1, 0);
            }
            else if(num<0)
            {
                hurText.color = new Color(1, 0, 0);
            }
            else
            {
                hurText.color = new Color(1, 1, 1);


            }

            if (state == UIHurtState.Right)
            {

                Vector3 temp = hurText.transform.localScale;
                temp.x *= -1;
                hurText.transform.localScale = temp;
                Play (UIHurtState.Left);
            }
            else
            {
                Play(state);
            }
		}

		void Update()
		{
			if (animator == null)
				return;
			if(animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.9)
			{
				// Destroy takes effect at the end of the frame, so endAction still runs.
				Destroy (gameObject);
				if (endAction != null)
					endAction ();
			}

		}
	}
}
