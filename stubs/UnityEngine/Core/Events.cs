// Stand-in for UnityEngine.Events: the UnityAction delegate.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}
