// Stand-in for UnityEngine's Sprite: a named region of a texture.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.rect = rect;
            if (texture != null)
            {
                sprite.name = texture.name;
            }
            return sprite;
        }
    }
}
