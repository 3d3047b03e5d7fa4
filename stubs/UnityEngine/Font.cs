// Stand-in for the game engine's Font (UnityEngine).
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
