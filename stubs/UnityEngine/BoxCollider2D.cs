// Stand-in for the game engine's BoxCollider2D (UnityEngine): a box of a size around its object's
// world position.
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }
}
