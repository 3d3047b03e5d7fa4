// Stand-in for the game engine's UnityAction<T0> (UnityEngine.Events).
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
