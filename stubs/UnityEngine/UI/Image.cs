// Stand-in for the game engine's Image (UnityEngine.UI).
namespace UnityEngine.UI
{
    public sealed class Image : Graphic
    {
        public Sprite sprite;
    }
}
