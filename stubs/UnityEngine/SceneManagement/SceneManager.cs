// Stand-in for the game engine's SceneManager (UnityEngine.SceneManagement): a scene change takes
// the old scene's objects away and builds the new one's (Scenes) on the next frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            new AsyncOperation(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return new AsyncOperation(sceneName);
        }

        internal static void Activate(string sceneName)
        {
            foreach (Transform root in Engine.Roots.ToArray())
            {
                root.gameObject.DestroyNow();
            }
            Engine.Build(() => Scenes.Build(sceneName));
        }
    }
}
