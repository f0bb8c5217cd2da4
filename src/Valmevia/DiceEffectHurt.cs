/*
 * Destroys its own GameObject tTime seconds after Awake, 3 seconds by default.
 */
using UnityEngine;

namespace Valmevia
{
    public class DiceEffectHurt : MonoBehaviour
    {

        public float tTime = 3f;
        // Use this for initialization
        void Awake()
        {
            Destroy(gameObject, tTime);
        }

    }
}
