// Stand-in for the game engine's Touch (UnityEngine).
namespace UnityEngine
{
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;

        public Touch(TouchPhase phase, Vector2 position)
        {
            this.phase = phase;
            this.position = position;
        }
    }
}
