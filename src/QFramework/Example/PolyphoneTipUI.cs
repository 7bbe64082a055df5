/*
 * Simple message popup. OnInit shows the text from PolyphoneTipUIData and sends PolyGameQMsg(true,
 * 0). The close button sends PolyGameQMsg(false, 0) and then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	// Generate Id:19502d4a-5ec3-4712-99cd-5bf3642b7d9c
	public class PolyphoneTipUIData : UIPanelData
	{
		public string text;
	}
	public class PolyphoneTipUI : UIPanel
	{

		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Text Txt_NoAddTtitle;
		[SerializeField] public Image Btn_Close;
#pragma warning restore 0109
		#endregion

		#region Message Define
		public const string NAME = "PolyphoneTipUI";

		#endregion

		PolyphoneTipUIData mPrivateData;
		
		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
        {
			mData = uiData as PolyphoneTipUIData ?? new PolyphoneTipUIData();
			Txt_NoAddTtitle.text = mData.text;

			Btn_Close.AddOnClick((go) =>
			{
				// In this class only the close button sends the false message, so closing the
				// panel any other way leaves it unsent.
				SendMsg(new PolyGameQMsg(false, 0));
				CloseSelf();
			});

			SendMsg(new PolyGameQMsg(true, 0));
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
		
		public PolyphoneTipUIData mData
		{
			get => mPrivateData ?? (mPrivateData = new PolyphoneTipUIData());

			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Txt_NoAddTtitle = null;
			Btn_Close = null;
			
			mData = null;
		}
	}
}
