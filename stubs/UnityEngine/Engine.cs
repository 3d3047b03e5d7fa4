// The host side of the engine stand-in: the scene's roots, the frame loop (Start, Update,
// coroutines, then due Destroys) and the presses a player makes.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> Roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Action> NextFrame = new List<Action>();
        internal static readonly List<Component> Sleeping = new List<Component>();
        internal static bool BuildingScene;

        public static int FrameCount { get; private set; }

        /// <summary>
        /// Exceptions that scripts threw; the engine logs them and goes on.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// Runs one frame of the given length of game time.
        /// </summary>
        public static void Frame(float seconds)
        {
            FrameCount++;
            Time.deltaTime = seconds;
            Time.time += seconds;
            Action[] later = NextFrame.ToArray();
            NextFrame.Clear();
            foreach (Action action in later)
            {
                Run(action);
            }
            for (bool started = true; started;)
            {
                started = false;
                foreach (MonoBehaviour b in Behaviours.ToArray())
                {
                    if (!b.Started && b.enabled && !b.Destroyed)
                    {
                        b.Started = true;
                        started = true;
                        b.Call("Start");
                    }
                }
            }
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b.Started && b.enabled && !b.Destroyed)
                {
                    b.Call("Update");
                }
            }
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (!c.Done && !c.Owner.Destroyed && FrameCount >= c.ResumeFrame && Time.time >= c.ResumeTime - 1e-6)
                {
                    c.Step();
                }
            }
            Coroutines.RemoveAll(c => c.Done || c.Owner.Destroyed);
            EndFrame();
        }

        private static void EndFrame()
        {
            foreach (KeyValuePair<Object, double> pending in PendingDestroys.ToArray())
            {
                if (pending.Value <= Time.time + 1e-6)
                {
                    PendingDestroys.Remove(pending);
                    pending.Key.DestroyNow();
                }
            }
        }

        /// <summary>
        /// Runs frames of the given length until that much game time has passed.
        /// </summary>
        public static void Wait(float seconds, float frame)
        {
            for (double end = Time.time + seconds - 1e-6; Time.time < end;)
            {
                Frame(frame);
            }
        }

        /// <summary>
        /// Presses a button as a player does: only while it is enabled and interactable. The press
        /// comes after the frame's updates, and the destructions it asks for end that frame.
        /// </summary>
        public static bool Press(Button button)
        {
            if (button == null || !button.enabled || !button.interactable)
            {
                return false;
            }
            button.onClick.Invoke();
            EndFrame();
            return true;
        }

        /// <summary>
        /// One finger down at the start, moved over a few frames and lifted at the end, as a player
        /// drags.
        /// </summary>
        public static void Drag(Vector3 from, Vector3 to, float frame, int steps = 5)
        {
            Input.SetTouches(new Touch(TouchPhase.Began, from));
            Frame(frame);
            for (int i = 1; i <= steps; i++)
            {
                Input.SetTouches(new Touch(TouchPhase.Moved, from + (to - from) * ((float)i / steps)));
                Frame(frame);
            }
            Input.SetTouches(new Touch(TouchPhase.Ended, to));
            Frame(frame);
            Input.SetTouches();
            Frame(frame);
        }

        /// <summary>
        /// Finds an object by the names from a root joined by '/'; a name may end in #N for the N-th
        /// object of that name, from 0.
        /// </summary>
        public static Transform Find(string path)
        {
            IEnumerable<Transform> level = Roots;
            Transform found = null;
            foreach (string part in path.Split('/'))
            {
                int hash = part.LastIndexOf('#');
                string name = hash < 0 ? part : part.Substring(0, hash);
                int index = hash < 0 ? 0 : int.Parse(part.Substring(hash + 1));
                found = null;
                foreach (Transform t in level)
                {
                    if (t.name == name && index-- == 0)
                    {
                        found = t;
                        break;
                    }
                }
                if (found is null)
                {
                    return null;
                }
                level = found.Children;
            }
            return found;
        }

        /// <summary>
        /// Clears the scene and the clock, for a new start in the same process.
        /// </summary>
        public static void Reset()
        {
            foreach (Transform root in Roots.ToArray())
            {
                root.gameObject.DestroyNow();
            }
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            NextFrame.Clear();
            Errors.Clear();
            Input.SetTouches();
            PlugIns.Reset();
            Time.time = 0;
            FrameCount = 0;
        }

        /// <summary>
        /// Runs an action at the start of the next frame, as a plug-in answers a request.
        /// </summary>
        public static void Later(Action action)
        {
            NextFrame.Add(action);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Behaviours.Add(b);
            }
        }

        internal static void Unregister(Component c)
        {
            if (c is MonoBehaviour b)
            {
                Behaviours.Remove(b);
            }
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.Call("Awake");
            }
        }

        /// <summary>
        /// Builds a scene's objects, then wakes their scripts.
        /// </summary>
        internal static void Build(Action build)
        {
            BuildingScene = true;
            try
            {
                build();
            }
            finally
            {
                BuildingScene = false;
            }
            Component[] sleeping = Sleeping.ToArray();
            Sleeping.Clear();
            foreach (Component c in sleeping)
            {
                Awake(c);
            }
        }

        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is System.Reflection.TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                Errors.Add(inner);
                Debug.Log("Exception: " + inner);
            }
        }
    }
}
