// Stand-in for the game engine's Physics2D (UnityEngine): point tests against box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>
        /// The enabled box colliders of the scene whose box, scaled with its object, holds the point.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Transform root in Engine.Roots.ToArray())
            {
                Collect(root, point, found);
            }
            return found.ToArray();
        }

        private static void Collect(Transform t, Vector2 point, List<Collider2D> found)
        {
            BoxCollider2D box = t.GetComponent<BoxCollider2D>();
            if (box != null && box.enabled)
            {
                Vector3 center = t.position;
                Vector3 scale = t.lossyScale;
                if (Math.Abs(point.x - center.x) <= Math.Abs(box.size.x * scale.x) / 2 && Math.Abs(point.y - center.y) <= Math.Abs(box.size.y * scale.y) / 2)
                {
                    found.Add(box);
                }
            }
            foreach (Transform child in t.Children)
            {
                Collect(child, point, found);
            }
        }
    }
}
