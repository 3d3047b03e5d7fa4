// Stand-in for the game engine's GameObject (UnityEngine): a named object holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps its components in a list headed by its Transform. Unlike Unity, a scene being built
    /// gives every new object a RectTransform, and components added then go into Engine.Sleeping
    /// instead of being woken; Unity's AddComponent runs Awake at once.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// A new object is a root of the running scene; typeof(RectTransform) among the types, or a
        /// scene being built, gives it a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Engine.BuildingScene || Array.IndexOf(components, typeof(RectTransform)) >= 0;
            SetTransform(rect ? new RectTransform() : new Transform());
            transform.Attach(null);
            foreach (Type type in components)
            {
                if (!typeof(Transform).IsAssignableFrom(type))
                {
                    AddComponent(type);
                }
            }
        }

        private GameObject(bool detached)
        {
        }

        private void SetTransform(Transform t)
        {
            transform = t;
            t.gameObject = this;
            Components.Add(t);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Components.Add(c);
            Engine.Register(c);
            if (Engine.BuildingScene)
            {
                Engine.Sleeping.Add(c);
            }
            else
            {
                Engine.Awake(c);
            }
            return c;
        }

        /// <summary>
        /// Finds a root object of the scene by "/Name", or any object by its path from a root.
        /// </summary>
        public static GameObject Find(string path)
        {
            // Unlike Unity, a name without a slash matches only a root object rather than any
            // object in the scene, and whether an object is active is never checked.
            path = path.TrimStart('/');
            int slash = path.IndexOf('/');
            string rootName = slash < 0 ? path : path.Substring(0, slash);
            foreach (Transform root in Engine.Roots)
            {
                if (root.name == rootName && !root.Destroyed)
                {
                    Transform t = slash < 0 ? root : root.Find(path.Substring(slash + 1));
                    return t == null ? null : t.gameObject;
                }
            }
            return null;
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(true);
            copy.name = source.name;
            map[source] = copy;
            foreach (Component c in source.Components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                if (c is Transform t)
                {
                    copy.SetTransform((Transform)n);
                }
                else
                {
                    n.gameObject = copy;
                    copy.Components.Add(n);
                }
            }
            foreach (Transform child in source.transform.Children)
            {
                CloneTree(child.gameObject, map).transform.Attach(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Registers and wakes the copied components of this object and its children.
        /// </summary>
        internal void Wake()
        {
            foreach (Component c in Components.ToArray())
            {
                Engine.Register(c);
                Engine.Awake(c);
            }
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.Wake();
            }
        }

        internal override void DestroyNow()
        {
            if (Destroyed)
            {
                return;
            }
            base.DestroyNow();
            foreach (Transform child in transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in Components.ToArray())
            {
                c.DestroyNow();
            }
            transform.Detach();
        }

        /// <summary>
        /// Makes an object outside the scene, such as a prefab kept by Resources.
        /// </summary>
        internal static GameObject Detached(string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.Detach();
            return go;
        }
    }
}
