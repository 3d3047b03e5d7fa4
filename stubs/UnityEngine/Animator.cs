// Stand-in for the game engine's Animator (UnityEngine): plays named clips of set lengths and tells
// how far the current one has run.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private string State;
        private double StateStart = double.NaN;

        public void Play(string stateName)
        {
            State = stateName;
            StateStart = Time.time;
        }

        /// <summary>
        /// normalizedTime is the time in the current state over its clip's length; before any Play
        /// the first clip runs from the animator's first look.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (double.IsNaN(StateStart))
            {
                StateStart = Time.time;
            }
            float length = 1;
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (State == null || clip.name == State)
                {
                    length = clip.length;
                    break;
                }
            }
            return new AnimatorStateInfo((float)((Time.time - StateStart) / length));
        }
    }
}
