// Stand-in for the game engine's Toggle (UnityEngine.UI): a change of isOn raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public sealed class Toggle : Behaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool IsOn = true;

        public bool isOn
        {
            get { return IsOn; }
            set
            {
                if (IsOn != value)
                {
                    IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
