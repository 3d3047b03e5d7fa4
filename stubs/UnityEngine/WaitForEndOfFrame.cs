// Stand-in for the game engine's WaitForEndOfFrame (UnityEngine): resumes on the next frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
