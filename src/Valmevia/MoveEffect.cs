/*
 * Plays movement effects by state name and puts all child sprites on sorting order 5 when the
 * effect wakes.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Valmevia
{
    /// <summary>
    /// 移动特效
    /// </summary>
    public class MoveEffect : AnimatEffect
    {
        public void PlayEff(MoveEffectType type)
        {
            // The Animator state must be named exactly like the MoveEffectType member.
            Play(type.ToString());
        }

        protected override void OnAwake()
        {
            var renderers = new List<SpriteRenderer>(this.GetComponentsInChildren<SpriteRenderer>());
            for (int i = 0; i < renderers.Count; i++)
            {
                renderers[i].sortingOrder = 5;
            }

        }
    }
}
