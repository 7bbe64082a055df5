// Stand-in for UnityEngine's Collision2D: what one side of a new contact learns about the other side.
namespace UnityEngine
{
    public class Collision2D
    {
        // The collider of the other side.
        internal readonly Collider2D collider;

        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        // The other side's body object: its Rigidbody2D's object, else the collider's object.
        public GameObject gameObject
        {
            get
            {
                Rigidbody2D body = collider.attachedRigidbody;
                return body != null ? body.gameObject : collider.gameObject;
            }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }
}
