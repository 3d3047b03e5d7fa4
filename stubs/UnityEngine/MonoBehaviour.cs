// Stand-in for the game engine's MonoBehaviour (UnityEngine): a script with Awake, Start, Update
// and coroutines, run by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();

        [NonSerialized] internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.Done)
            {
                Engine.Coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Done = true;
            }
        }

        /// <summary>
        /// Calls the script's Awake, Start or Update, looked up once for each type.
        /// </summary>
        internal void Call(string method)
        {
            string key = GetType().FullName + "." + method;
            MethodInfo info;
            if (!Methods.TryGetValue(key, out info))
            {
                info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                Methods[key] = info;
            }
            if (info != null)
            {
                Engine.Run(() => info.Invoke(this, null));
            }
        }
    }
}
