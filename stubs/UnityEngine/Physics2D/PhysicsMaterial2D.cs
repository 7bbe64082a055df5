// Stand-in for UnityEngine's PhysicsMaterial2D: the bounciness a collider uses in a bounce.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }
}
