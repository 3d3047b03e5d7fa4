// Stand-in for the game engine's UnityEvent<T0> (UnityEngine.Events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Runs persistent calls, then runtime listeners; unlike Unity's, it has no RemoveListener.
    /// </summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            Listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent();
            foreach (UnityAction<T0> call in Listeners.ToArray())
            {
                call(arg0);
            }
        }

        protected override void ClearListeners()
        {
            Listeners = new List<UnityAction<T0>>();
        }
    }
}
