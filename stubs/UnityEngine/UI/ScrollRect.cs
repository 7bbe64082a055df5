// Stand-in for UnityEngine.UI's ScrollRect: a drag moves the content by the pointer's movement; velocity from the drag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;

        private bool m_Dragging;
        private Vector2 m_LastPointer;
        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        // Content units a second, measured over the last drag step.
        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// This stub has no mouse-button check, whereas Unity's ScrollRect ignores any drag not
        /// made with the left button.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }
            m_Dragging = true;
            m_Velocity = Vector2.zero;
            m_LastPointer = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 screenDelta = eventData.position - m_LastPointer;
            m_LastPointer = eventData.position;
            Vector2 move = ScreenMapping.ScreenDeltaToLocal(screenDelta, m_Content.parent);
            if (!m_Horizontal)
            {
                move.x = 0f;
            }
            m_Content.anchoredPosition = m_Content.anchoredPosition + move;
            float dt = Time.unscaledDeltaTime;
            if (dt > 0f)
            {
                // Here the velocity is only stored; unlike Unity, this stub has no inertia after
                // the drag and no clamping to the viewport.
                m_Velocity = move / dt;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
