// Stand-in for the game engine's Texture2D (UnityEngine): a readable grid of pixels.
namespace UnityEngine
{
    /// <summary>
    /// Keeps its pixels in a copied array; unlike Unity, Apply does nothing.
    /// </summary>
    public sealed class Texture2D : Object
    {
        private Color[] Pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            Pixels = new Color[width * height];
        }

        public int width { get; private set; }

        public int height { get; private set; }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Pixels = (Color[])colors.Clone();
        }

        public void Apply()
        {
        }
    }
}
