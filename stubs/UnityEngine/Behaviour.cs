// Stand-in for the game engine's Behaviour (UnityEngine): a component that can be turned off.
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool Enabled = true;

        public bool enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }
    }
}
