/*
 * Displays a hint and a detailed answer, parsed from '|'- and ';'-separated strings, with a
 * divider sized to the text width. All parsing happens once in OnInit, which also sends
 * PolyGameQMsg(true,0) and raises AdForDetailSuccess. The close button sends PolyGameQMsg(false,0)
 * and PoQMsg(false).
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using QFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace QFramework.Example
{
    public class PolyphoneDetailUIData : UIPanelData
    {
        public string Hint;
        public string DetailAnswer;
    }
    public class PolyphoneDetailUI : UIPanel
    {
        public const string NAME = "PolyphoneDetailUI";

        [SerializeField]
        public Image Rt_Bg;
        [SerializeField]
        public Text Txt_Cue;
        [SerializeField]
        public Image Img_FengGeXian;
        [SerializeField]
        public Image Btn_Close;

        private PolyphoneDetailUIData mPrivateData;

        protected override void ProcessMsg(int eventId, QMsg msg)
        {
        }

        protected override void OnInit(IUIData uiData)
        {

            mData = uiData as PolyphoneDetailUIData ?? new PolyphoneDetailUIData();
            SendMsg(new PolyGameQMsg(true,0));

            // Hint must contain a '|'. Only the part between the first '|' and any second one is
            // shown, so "h|Tip" gives "Tip".
            Txt_Cue.text = mData.Hint.Split('|')[1];
            Txt_Cue.text += " \n\n";

            // Takes the segment after the first '|' of DetailAnswer and splits it on ';'. The loop
            // starts at 1, so the first piece is skipped, and empty pieces are skipped too. For
            // example, "d|head;one;;two" adds "one" and "two", each followed by a newline.
            string[] arrayTipList = mData.DetailAnswer.Split('|')[1].Split(';');
            for (int i = 1; i < arrayTipList.Length; i++)
            {
                if(!string.IsNullOrEmpty(arrayTipList[i]))
                Txt_Cue.text += arrayTipList[i] + "\n";
            }
            // Drops the last character, normally the newline after the final tip, so the text does
            // not end in a blank line.
            Txt_Cue.text = Txt_Cue.text.Substring(0, Txt_Cue.text.Length-1);
            RectTransform rectFengGeXian = Img_FengGeXian.GetComponent<RectTransform>();
            // The divider width follows the text's preferred width, so this must run after the
            // text is complete.
            rectFengGeXian.sizeDelta = new Vector2(Txt_Cue.preferredWidth, rectFengGeXian.sizeDelta.y);

            Btn_Close.AddOnClick((go) => {
                CloseSelf();
                this.SendMsg(new PolyGameQMsg(false,0));
                SendMsg(new PoQMsg(false));
            },true);

            this.SendEvent<QMsgPolyGameID>(QMsgPolyGameID.AdForDetailSuccess);
        }

        protected override void OnOpen(IUIData uiData)
        {
        }

        protected override void OnShow()
        {

        }

        protected override void OnHide()
        {
        }

        protected override void OnClose()
        {
        }

        public PolyphoneDetailUIData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new PolyphoneDetailUIData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        protected override void ClearUIComponents()
        {
            Rt_Bg = null;
            Txt_Cue = null;
            Img_FengGeXian = null;
            Btn_Close = null;
            mData = null;
        }
    }
}
