// Stand-in for UnityEngine's Canvas: marks the root object of a UI tree.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
