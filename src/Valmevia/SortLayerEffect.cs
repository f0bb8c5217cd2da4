/*
 * Sets renderQueue 3000 on each material of this object's Renderer when it wakes. Reading
 * materials gives the renderer its own material instances.
 */
using UnityEngine;

namespace Valmevia
{
    public class SortLayerEffect : MonoBehaviour
    {
        void Awake()
        {
            var materials = GetComponent<Renderer>().materials;
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].renderQueue = 3000;
            }
        }
    }
}
