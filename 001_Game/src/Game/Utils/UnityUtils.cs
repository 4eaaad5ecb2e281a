/*
 * Small helpers over the engine's object hierarchy.
 */
using UnityEngine;

namespace Game.Utils
{
    public static class UnityUtils
    {
        /// <summary>
        /// Destroys every child of the transform (at the end of the frame, like Destroy) and
        /// detaches them at once, so the parent reads as empty straight away.
        /// </summary>
        public static void DestroyChildren(Transform parent)
        {
            if (parent == null)
            {
                return;
            }

            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                var child = parent.GetChild(i);
                child.SetParent(null, false);
                Object.Destroy(child.gameObject);
            }
        }
    }
}
