// Stand-in for the game engine's AsyncOperation (UnityEngine): a scene load that waits at 0.9
// until activation is allowed, then changes the scene on the next frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private readonly string SceneName;
        private bool AllowSceneActivation = true;

        internal AsyncOperation(string sceneName)
        {
            SceneName = sceneName;
            progress = 0.9f;
            Engine.NextFrame.Add(Activate);
        }

        public float progress { get; private set; }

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
                progress = 1;
                SceneManagement.SceneManager.Activate(SceneName);
            }
        }
    }
}
