// Stand-in for the game engine's RuntimeAnimatorController (UnityEngine): a set of clips.
namespace UnityEngine
{
    public sealed class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;

        public RuntimeAnimatorController(params AnimationClip[] clips)
        {
            animationClips = clips;
        }
    }
}
