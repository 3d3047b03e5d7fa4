// Stand-in for the game engine's AnimationClip (UnityEngine): a name and a length in seconds.
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }
}
