// Stand-in for UnityEngine's Rigidbody2D: a body moved by its velocity and slowed by its drag, no gravity.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        // Linear drag: each physics step the velocity is multiplied by 1 / (1 + dt * drag).
        public float drag;

        private Vector2 m_Velocity;

        static Rigidbody2D()
        {
            PhysicsWorld2D.EnsureRunning();
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }
    }
}
