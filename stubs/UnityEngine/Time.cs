// Stand-in for the game engine's Time (UnityEngine): simulated game time set by Engine.Frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static double time { get; internal set; }
    }
}
