// Stand-in for the game engine's Coroutine (UnityEngine): a routine resumed by Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        private readonly IEnumerator Routine;
        internal bool Done;
        internal int ResumeFrame;
        internal double ResumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        /// <summary>
        /// Runs the routine to its next yield; WaitForSeconds resumes it after that much game time,
        /// anything else on the next frame.
        /// </summary>
        internal void Step()
        {
            bool more = false;
            Engine.Run(() => more = Routine.MoveNext());
            if (!more)
            {
                Done = true;
                return;
            }
            ResumeFrame = Engine.FrameCount + 1;
            WaitForSeconds wait = Routine.Current as WaitForSeconds;
            ResumeTime = wait == null ? 0 : Time.time + wait.Seconds;
        }
    }
}
