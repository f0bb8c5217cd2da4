/*
 * Shows the one child of the Background object whose position matches the maze's background number
 * and hides every other child.
 */
using System;
using Valmevia;
using UnityEngine;

namespace Cloud
{
    public class RandomScenes : MonoBehaviour
    {
        MazeAttribute mazeAttribute;

        void Awake()
        {
        }

        public void ShowBackground()
        {
            int index = Convert.ToInt32(MainManager.Instance.MazeAttribute.background);
            int i = 0;

            // Children are counted in hierarchy order, so an index outside 0 to count-1 leaves
            // every background hidden.
            foreach (Transform child in transform.Find("Background"))
            {
                if (index == i)
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
                i++;
            }
        }
    }
}
