/*
 * Static helpers for UI hierarchies: resizing a parent's child list by cloning its first child or
 * destroying extras, searching for a component up the parent chain, and swapping an Image's
 * material to one named Grey and back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Valmevia
{
    internal class UITools : MonoBehaviour
    {
        public static void CopyFixNumChild(Transform parent, int targetCount)
        {
            // Past this check at least one child must exist to act as the template; a negative
            // target destroys every child.
            if (parent == null || targetCount == 0)
            {
                return;
            }
          
            Transform child = parent.GetChild(0);
            // For example, 5 wanted with 2 present clones the first child 3 times; 2 wanted with 5
            // present destroys indices 4, 3 and 2.
            int missingCount = targetCount - parent.childCount;
            if (missingCount > 0)
            {
                for (int i = 0; i < missingCount; i++)
                {
                    // The clone takes the template's world position and rotation and keeps them
                    // through SetParent, then local scale is copied since parenting can alter it.
                    Transform clone = UnityEngine.Object.Instantiate<Transform>(child, child.position, child.rotation);
                    clone.SetParent(parent);
                    clone.localScale = child.localScale;
                }
                return;
            }
            // Walking from the last index down keeps the indices still to visit stable, and
            // DestroyImmediate updates childCount at once.
            for (int j = parent.childCount - 1; j >= targetCount; j--)
            {
                UnityEngine.Object.DestroyImmediate(parent.GetChild(j).gameObject);
            }
        }
        public static T FindInParents<T>(GameObject go) where T : Component
        {
            if (go == null)
            {
                return default(T);
            }
            // The object itself is checked before its ancestors, and null is returned when no
            // level has a T.
            T component = go.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            for (Transform ancestor = go.transform.parent; ancestor != null && component == null; ancestor = ancestor.parent)
            {
                component = ancestor.gameObject.GetComponent<T>();
            }
            return component;
        }
        public static void SetImageGrey(Image image)
        {
            // Each call instantiates a fresh copy of the resource, so every image gets its own
            // material instance.
            Material material = UnityEngine.Object.Instantiate<Material>(Singleton<ResourcesManager>.Instance.GetResource<Material>("Grey", "Material/"));
			if (image != null && material != null)
			{
				image.material = material;
			}
        }
        public static void RemoveImageGrey(Image image)
        {
			if (image != null && image.material != null)
			{
				// Clearing the material lets the Image fall back to its default UI material.
				image.material = null;
			}
        }
    }
}
