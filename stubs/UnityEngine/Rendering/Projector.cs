// Stand-in for UnityEngine's Projector: frustum settings and the material it would project; nothing is drawn.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.1f;

        public float farClipPlane { get; set; } = 100f;

        public float fieldOfView { get; set; } = 60f;

        public float aspectRatio { get; set; } = 1f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 2f;

        public Material material { get; set; }

        public int ignoreLayers { get; set; }
    }
}
