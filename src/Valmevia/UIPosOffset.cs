/*
 * Moves its object to local position (500, 500, 0) on Awake.
 */
using UnityEngine;
using DG.Tweening;

namespace Valmevia
{
    class UIPosOffset : MonoBehaviour
    {
        private void Awake()
        {
            transform.localPosition = new Vector3(500, 500);
        }
    }
}
