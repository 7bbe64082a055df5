// Stand-in for UnityEngine's BoxCollider2D: a box scaled by the object's scale and turned by its z rotation.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }
}
