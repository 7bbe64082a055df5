// Stand-in for UnityEngine's CircleCollider2D: a circle whose radius grows with the larger scale axis.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius(Vector2 scale)
        {
            return radius * System.Math.Max(scale.x, scale.y);
        }
    }
}
