// Stand-in for the game engine's AudioClip (UnityEngine): a named sound with no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
