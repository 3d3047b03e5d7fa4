// Stand-in for the game engine's Color (UnityEngine).
namespace UnityEngine
{
    /// <summary>
    /// Four float channels; alpha defaults to 1, so both presets are opaque.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static Color black
        {
            get { return new Color(0, 0, 0); }
        }
    }
}
