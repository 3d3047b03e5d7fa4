// Stand-in for the game engine's Camera (UnityEngine): a screen point is the world point.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// The first camera of the running scene.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Transform root in Engine.Roots)
                {
                    Camera camera = root.GetComponentInChildren<Camera>();
                    if (camera != null)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
