// Stand-in for UnityEngine's Collider2D: a shape on an object, placed in world space by its transform.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // Not serialized: each collider (and each clone) gets its own material when first asked.
        private PhysicsMaterial2D m_Material;

        static Collider2D()
        {
            PhysicsWorld2D.EnsureRunning();
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get
            {
                if (ReferenceEquals(m_Material, null))
                {
                    m_Material = new PhysicsMaterial2D();
                }
                return m_Material;
            }
        }

        // The nearest Rigidbody2D on this object or up its parents.
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                    t = t.parent;
                }
                return null;
            }
        }

        // World placement: the offset point in world space, the world scale and z rotation.
        internal void GetWorldPlacement(out Vector2 center, out Vector2 scale, out float angle)
        {
            Vector3 lossy = transform.lossyScale;
            scale = new Vector2(System.Math.Abs(lossy.x), System.Math.Abs(lossy.y));
            angle = transform.eulerAngles.z;
            center = transform.TransformPoint(offset);
        }
    }
}
