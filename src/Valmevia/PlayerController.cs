/*
 * Drives a character's Animator through triggers. Roll and Rotate also accept a callback, which
 * Update runs when the action ends. A roll ends when layer 0 has entered the Roll state and then
 * left it. A rotation ends diceRotationTime seconds after the first Update following the call.
 * Every method does nothing when no Animator was found under the object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Valmevia
{
    public class PlayerController : MonoBehaviour
    {
        /// <summary>
        /// 动画控制器
        /// </summary>
        private Animator animator;

        /// <summary>
        /// 动画事件动作与动作的映射
        /// </summary>
        private readonly Dictionary<string, Action> animationMap = new Dictionary<string, Action>();

        private Action rollComplete;
        private bool rolling;
        private bool rollEntered;
        private bool rotating;
        private Action rotateComplete;
        private float rotatLastTime;
        private float rotatTime;

        /// <summary>
        /// 初始化动画控制器
        /// </summary>
        void Awake()
        {
            animator = GetComponentInChildren<Animator>();
        }

        [ContextMenu("Attack")]
        public void Attack()
        {
            if (animator != null)
            {
                animator.SetTrigger(EntityAnimation.Attack.ToString());
            }
        }

        [ContextMenu("Idle")]
        public void Idle()
        {
            if (animator != null)
            {
                animator.SetTrigger(EntityAnimation.Stand.ToString());
            }
        }

        [ContextMenu("Strike")]
        public void Strike()
        {
            if (animator != null)
            {
                animator.SetTrigger(EntityAnimation.Strike.ToString());
            }
        }

        [ContextMenu("Victory")]
        public void Victory()
        {
            if (animator != null)
            {
                animator.SetTrigger(EntityAnimation.Victory.ToString());
            }
        }

        [ContextMenu("Roll")]
        public void Roll(Action action = null)
        {
            if (animator != null)
            {
                // The callback is stored only when an Animator exists. A second Roll before the
                // first ends replaces the pending callback.
                rollComplete = action;
                rolling = true;
                rollEntered = false;
                animator.SetTrigger(EntityAnimation.Roll.ToString());
            }
        }

        private void Start()
        {
            // The rotation length comes from the ConfigInterface singleton in Start, so Rotate
            // depends on Start having already run.
            rotatTime = MonoSingleton<ConfigInterface>.Instance.diceRotationTime;
        }

        [ContextMenu("Rotate")]
        public void Rotate(Action action)
        {
            if (animator != null)
            {
                animator.SetTrigger(EntityAnimation.Rotate.ToString());
                rotating = true;
                rotateComplete = action;
            }
        }

        private void Update()
        {
            if (rolling)
            {
                // The roll counts as finished once layer 0 has entered the Roll state and left it
                // again; the animator takes up the trigger (or ends a blend) only at a later update.
                var info = animator.GetCurrentAnimatorStateInfo(0);
                // The new state appears only on a later frame, so a frame that is not in the Roll
                // state before rollEntered is set just waits.
                if (info.IsName(EntityAnimation.Roll.ToString()))
                {
                    rollEntered = true;
                }
                else if (rollEntered)
                {
                    if (rollComplete != null)
                    {
                        rollComplete();
                        rollComplete = null;
                        rolling = false;
                    }
                }
            }

            if (rotating)
            {
                // A zero value means the timer has not started yet, so the first Update after
                // Rotate records the start time. For example, with rotatTime 1.5 and a start at
                // 10.0, the callback fires on the first frame after 11.5.
                if (rotatLastTime == 0f)
                {
                    rotatLastTime = Time.time;
                }

                if (rotatLastTime + rotatTime < Time.time)
                {
                    rotating = false;
                    // Resetting to zero lets the next Rotate start a fresh timer.
                    rotatLastTime = 0f;

                    if (rotateComplete != null)
                    {
                        rotateComplete();
                        rotateComplete = null;
                    }
                }
            }
        }
    }

}
