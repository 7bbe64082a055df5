// Stand-in for UnityEngine.UI's Image: a sprite on a quad over the rect, native size from the sprite, raycast filter.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value))
                {
                    return;
                }
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        // The rect takes the sprite's size in pixels (one UI unit a pixel).
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            Rect r = m_Sprite.rect;
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
            SetVerticesDirty();
        }

        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }
    }
}
