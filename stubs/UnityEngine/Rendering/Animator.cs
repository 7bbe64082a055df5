// Stand-in for UnityEngine's Animator: a component the panels bind and switch on and off; no animation runs.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
