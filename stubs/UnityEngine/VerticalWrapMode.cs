// Stand-in for the game engine's VerticalWrapMode (UnityEngine).
namespace UnityEngine
{
    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }
}
