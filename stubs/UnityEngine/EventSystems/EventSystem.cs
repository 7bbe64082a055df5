// Stand-in for UnityEngine.EventSystems' EventSystem: the owner named by event data; input comes from HostInput.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
