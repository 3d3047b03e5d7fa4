// Stand-in for the game engine's UnityEventBase (UnityEngine.Events): the calls that a scene wires
// (a method of a component, with a fixed argument); a copied object keeps only these.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private List<PersistentCall> Persistent = new List<PersistentCall>();

        /// <summary>
        /// Wires the event to a method of a component, as a scene does.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            Persistent.Add(new PersistentCall(target, methodName, arguments));
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in Persistent.ToArray())
            {
                if (call.Target)
                {
                    call.Target.GetType().GetMethod(call.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(call.Target, call.Arguments);
                }
            }
        }

        internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.Persistent = new List<PersistentCall>();
            foreach (PersistentCall call in Persistent)
            {
                Object target;
                copy.Persistent.Add(new PersistentCall(map.TryGetValue(call.Target, out target) ? target : call.Target, call.Method, call.Arguments));
            }
            copy.ClearListeners();
            return copy;
        }

        protected abstract void ClearListeners();

        /// <summary>
        /// A component's method with fixed arguments.
        /// </summary>
        private sealed class PersistentCall
        {
            public readonly Object Target;
            public readonly string Method;
            public readonly object[] Arguments;

            public PersistentCall(Object target, string method, object[] arguments)
            {
                Target = target;
                Method = method;
                Arguments = arguments;
            }
        }
    }
}
