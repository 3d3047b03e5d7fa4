// Stand-in for the game engine's Object (UnityEngine): naming, copying and deferred destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool Destroyed;
        [NonSerialized] private string ObjectName;

        public virtual string name
        {
            get { return ObjectName; }
            set { ObjectName = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as engine objects do.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.Destroyed;
            bool bNull = b is null || b.Destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.Destroyed;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Copies a GameObject, or a component's object (returning the copy's matching component),
        /// with its children and components; the copy is woken at once and started before its first
        /// Update.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = GameObject.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.Attach(parent);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    Component.CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.Wake();
            return (T)map[original];
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        /// <summary>
        /// Takes effect at the end of the frame in which the delay has passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null))
            {
                Engine.PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.time + t));
            }
        }

        internal virtual void DestroyNow()
        {
            Destroyed = true;
        }
    }
}
