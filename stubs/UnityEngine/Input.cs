// Stand-in for the game engine's Input (UnityEngine): the host sets each frame's touches.
namespace UnityEngine
{
    public static class Input
    {
        private static Touch[] Touches = new Touch[0];

        public static int touchCount
        {
            get { return Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }

        public static void SetTouches(params Touch[] touches)
        {
            Touches = touches;
        }
    }
}
