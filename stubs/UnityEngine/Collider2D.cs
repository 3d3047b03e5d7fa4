// Stand-in for the game engine's Collider2D (UnityEngine).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
