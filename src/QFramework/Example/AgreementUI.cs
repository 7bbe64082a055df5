/*
 * Shows an agreement text in a scrollable area and closes itself when the agree image is tapped.
 * OnInit binds the data and the tap handler once. OnShow resizes the text and its content
 * container to the text's preferred height on every show, then scrolls back to the top. The mData
 * property keeps the typed data and the base panel's mUIData in step.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using QFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace QFramework.Example
{
    public class AgreementUIData : UIPanelData
    {
    }
    public class AgreementUI : UIPanel
    {
        RectTransform recTr_TextDes;

        public const string NAME = "AgreementUI";

        [SerializeField]
        public RectTransform Content;
        [SerializeField]
        public Text Text_des;
        [SerializeField]
        public Image btn_Agree;

        private AgreementUIData mPrivateData;

        protected override void ProcessMsg(int eventId, QMsg msg)
        {
        }

        protected override void OnInit(IUIData uiData)
        {
            // Falls back to an empty data object when the caller passes no data or a different
            // type, so later reads of mData never see null.
            mData = uiData as AgreementUIData ?? new AgreementUIData();
            recTr_TextDes = Text_des.transform.GetComponent<RectTransform>();

            // Assigning onClick replaces any handler set earlier on this trigger rather than
            // adding another one.
            TouchEventTrigger.Get(btn_Agree.gameObject).onClick = FnmAgree;
        }

        void InitData()
        {
            Debug.Log("flexibleHeight:" + Text_des.flexibleHeight);
            Debug.Log("preferredHeight:" + Text_des.preferredHeight);
            // Both heights follow the text's preferred height, so a longer agreement makes Content
            // taller and the scroll range grows. Setting y to 0 afterwards returns the view to the
            // top.
            recTr_TextDes.sizeDelta = new Vector2(recTr_TextDes.sizeDelta.x, Text_des.preferredHeight);
            Content.sizeDelta = new Vector2(Content.sizeDelta.x, Text_des.preferredHeight);
            Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, 0);

        }

        private void FnmAgree(GameObject obj)
        {
            CloseSelf();
        }

        protected override void OnOpen(IUIData uiData)
        {
        }

        protected override void OnShow()
        {
            InitData();
        }

        protected override void OnHide()
        {
        }

        protected override void OnClose()
        {
        }

        public AgreementUIData mData
        {
            get
            {
                // Lazily creates empty data, so reads never return null, even after
                // ClearUIComponents sets it to null.
                return mPrivateData ?? (mPrivateData = new AgreementUIData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        protected override void ClearUIComponents()
        {
            Content = null;
            Text_des = null;
            btn_Agree = null;
            mData = null;
        }
    }
}
