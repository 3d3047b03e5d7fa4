// Stand-in for the game engine's Slider (UnityEngine.UI): a value kept within 0 to 1.
using System;

namespace UnityEngine.UI
{
    public sealed class Slider : Behaviour
    {
        private float Value;

        public float value
        {
            get { return Value; }
            set { Value = Math.Clamp(value, 0f, 1f); }
        }
    }
}
