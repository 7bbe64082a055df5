// Stand-in for UnityEngine's Renderer: holds the shared material; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }
}
