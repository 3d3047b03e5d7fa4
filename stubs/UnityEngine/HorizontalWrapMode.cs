// Stand-in for the game engine's HorizontalWrapMode (UnityEngine).
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }
}
