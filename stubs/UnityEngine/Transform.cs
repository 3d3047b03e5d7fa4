// Stand-in for the game engine's Transform (UnityEngine): the tree of objects, with positions and
// scales and no rotation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Links objects in a tree whose roots sit in Engine.Roots; world position and scale multiply
    /// scales down the chain with no rotation, unlike Unity, where positions also turn with each
    /// parent's rotation.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform Parent;
        [NonSerialized] internal List<Transform> Children = new List<Transform>();
        private Vector3 LocalPosition = Vector3.zero;
        private Vector3 LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return LocalPosition; }
            set { LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return LocalScale; }
            set { LocalScale = value; }
        }

        public Transform parent
        {
            get { return Parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// World position: the parent's position plus the parent's scale times the local position.
        /// </summary>
        public Vector3 position
        {
            get { return Parent is null ? LocalPosition : Parent.position + Vector3.Scale(Parent.lossyScale, LocalPosition); }
            set { LocalPosition = Parent is null ? value : Divide(value - Parent.position, Parent.lossyScale); }
        }

        public Vector3 lossyScale
        {
            get { return Parent is null ? LocalScale : Vector3.Scale(Parent.lossyScale, LocalScale); }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 scale = lossyScale;
            Detach();
            Attach(p);
            if (worldPositionStays)
            {
                position = world;
                LocalScale = Parent is null ? scale : Divide(scale, Parent.lossyScale);
            }
        }

        public void SetAsLastSibling()
        {
            List<Transform> list = Parent is null ? Engine.Roots : Parent.Children;
            list.Remove(this);
            list.Add(this);
        }

        /// <summary>
        /// Follows a path of direct children's names, taking the first match at each step.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.Children.Find(c => c.name == part);
                if (current is null)
                {
                    return null;
                }
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToArray().GetEnumerator();
        }

        internal void Attach(Transform p)
        {
            Parent = p;
            (p is null ? Engine.Roots : p.Children).Add(this);
        }

        internal void Detach()
        {
            (Parent is null ? Engine.Roots : Parent.Children).Remove(this);
            Parent = null;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
