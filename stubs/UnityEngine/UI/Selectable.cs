// Stand-in for UnityEngine.UI's Selectable, Button and Toggle: interactable controls; a click flips a Toggle.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { m_IsOn = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // This stub has no left-button check and no value-changed event, unlike Unity's
            // Toggle.
            if (IsActive() && interactable)
            {
                isOn = !isOn;
            }
        }
    }
}
