// Stand-in for Unity's Collider2D: a 2D collision shape with an enabled switch; no physics.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
