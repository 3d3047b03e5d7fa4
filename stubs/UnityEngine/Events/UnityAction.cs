// Stand-in for the game engine's UnityAction (UnityEngine.Events).
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
