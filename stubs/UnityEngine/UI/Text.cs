// Stand-in for the game engine's Text (UnityEngine.UI).
namespace UnityEngine.UI
{
    public sealed class Text : Graphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
    }
}
