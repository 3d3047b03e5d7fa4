// Stand-in for the game engine's YieldInstruction (UnityEngine).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
