// Stand-in for the game engine's Button (UnityEngine.UI); Engine.Press presses it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public sealed class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }
}
