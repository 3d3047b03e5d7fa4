// Stand-in for the game engine's Graphic (UnityEngine.UI): something drawn with a colour; nothing
// is drawn here.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }
}
