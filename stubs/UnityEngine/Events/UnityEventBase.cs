// Stand-in for the game engine's UnityEventBase (UnityEngine.Events): the calls that a scene wires
// (a method of a component, with a fixed argument); a copied object keeps only these.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private List<KeyValuePair<Object, KeyValuePair<string, object[]>>> Persistent = new List<KeyValuePair<Object, KeyValuePair<string, object[]>>>();

        /// <summary>
        /// Wires the event to a method of a component, as a scene does.
        /// </summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            Persistent.Add(new KeyValuePair<Object, KeyValuePair<string, object[]>>(target, new KeyValuePair<string, object[]>(methodName, arguments)));
        }

        protected void InvokePersistent()
        {
            foreach (KeyValuePair<Object, KeyValuePair<string, object[]>> call in Persistent.ToArray())
            {
                if (call.Key)
                {
                    call.Key.GetType().GetMethod(call.Value.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(call.Key, call.Value.Value);
                }
            }
        }

        internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.Persistent = new List<KeyValuePair<Object, KeyValuePair<string, object[]>>>();
            foreach (KeyValuePair<Object, KeyValuePair<string, object[]>> call in Persistent)
            {
                Object target;
                copy.Persistent.Add(new KeyValuePair<Object, KeyValuePair<string, object[]>>(map.TryGetValue(call.Key, out target) ? target : call.Key, call.Value));
            }
            copy.ClearListeners();
            return copy;
        }

        protected abstract void ClearListeners();
    }
}
