// Stand-in for the game engine's AsyncOperation (UnityEngine): a scene load whose progress rises
// from 0 by a tenth a frame and waits at 0.9 until activation is allowed, then changes the scene on
// the next frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly string SceneName;
        private readonly int StartFrame;
        private bool AllowSceneActivation = true;

        internal AsyncOperation(string sceneName)
        {
            SceneName = sceneName;
            StartFrame = Engine.FrameCount;
            Engine.NextFrame.Add(Activate);
        }

        public float progress
        {
            get { return isDone ? 1 : System.Math.Min(0.9f, 0.1f * (Engine.FrameCount - StartFrame)); }
        }

        public bool isDone { get; private set; }

        public bool allowSceneActivation
        {
            get { return AllowSceneActivation; }
            set
            {
                AllowSceneActivation = value;
                if (value && !isDone && !Engine.NextFrame.Contains(Activate))
                {
                    Engine.NextFrame.Add(Activate);
                }
            }
        }

        private void Activate()
        {
            if (AllowSceneActivation && !isDone)
            {
                isDone = true;
                SceneManagement.SceneManager.Activate(SceneName);
            }
        }
    }
}
