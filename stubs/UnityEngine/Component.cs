// Stand-in for the game engine's Component (UnityEngine): a part of a GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] private GameObject Owner;

        public GameObject gameObject
        {
            get { return Owner; }
            internal set { Owner = value; }
        }

        public Transform transform
        {
            get { return Owner.transform; }
        }

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        /// <summary>
        /// Looks at this object first, then up its parents.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Looks at this object first, then depth first down its children.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = Owner.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.Children)
            {
                found = child.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            if (!(this is Transform))
            {
                Owner.Components.Remove(this);
            }
            Engine.Unregister(this);
        }

        /// <summary>
        /// Copies what the engine copies: every field of the engine's own components, the public
        /// fields of the game's scripts; references into the copied tree point at the copy, and an
        /// event keeps only the wiring that the scene made.
        /// </summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Namespace != null;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || (!engineType && !field.IsPublic))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    if (value is Object o && !(o is null) && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }
                    else if (value is UnityEventBase e)
                    {
                        value = e.CopyPersistent(map);
                    }
                    field.SetValue(to, value);
                }
            }
        }
    }
}
