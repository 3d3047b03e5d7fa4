// Stand-in for the game engine's AnimatorStateInfo (UnityEngine).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }
    }
}
