// Stand-in for Unity's BoxCollider2D: a box shape; no physics.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public Vector2 offset { get; set; }
    }
}
