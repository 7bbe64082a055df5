// Stand-in for QFramework UIKit's UIPanel: the panel lifecycle UIManager drives (init, open, show, hide, close).
using UnityEngine;

namespace QFramework
{
    public abstract class UIPanel : QMonoBehaviour
    {
        protected IUIData mUIData;

        // The name it is opened under (its prefab's name).
        internal string PanelName;

        internal void Init(IUIData uiData)
        {
            mUIData = uiData;
            InitUI(uiData);
            RegisterUIEvent();
            OnInit(uiData);
        }

        internal void Open(IUIData uiData)
        {
            if (uiData != null)
            {
                mUIData = uiData;
            }
            OnOpen(uiData);
        }

        internal void Show()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        internal void Hide()
        {
            OnHide();
            gameObject.SetActive(false);
        }

        internal void Close()
        {
            OnClose();
            Destroy(gameObject);
        }

        public void CloseSelf()
        {
            UIManager.Instance.CloseUI(this);
        }

        protected virtual void InitUI(IUIData uiData = null)
        {
        }

        protected virtual void RegisterUIEvent()
        {
        }

        protected virtual void OnInit(IUIData uiData = null)
        {
        }

        protected virtual void OnOpen(IUIData uiData = null)
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void ClearUIComponents()
        {
        }

        protected override void OnBeforeDestroy()
        {
            ClearUIComponents();
        }
    }
}
