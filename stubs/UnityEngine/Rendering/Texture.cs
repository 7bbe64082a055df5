// Stand-in for UnityEngine's Texture, Texture2D and RenderTexture: sizes and settings, no pixels drawn.
namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            filterMode = FilterMode.Bilinear;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// This stub ignores the depth and format arguments, while Unity's RenderTexture keeps them
        /// in its depth and format properties.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            filterMode = FilterMode.Bilinear;
        }
    }
}
