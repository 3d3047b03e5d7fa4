// Stand-in for the game engine's UnityEvent (UnityEngine.Events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Invoke runs InvokePersistent first, then a copy of the listener list, so listeners added
    /// mid-call wait.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }

        protected override void ClearListeners()
        {
            Listeners = new List<UnityAction>();
        }
    }
}
