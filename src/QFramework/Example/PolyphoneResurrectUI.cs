/*
 * Revive prompt: the title states how many extra tries the ad grants. Cancel closes the panel and
 * runs the caller's CallBack. The revive button revives either at once or after a reward ad. A
 * revive closes the panel and sends AdForResurrect without running CallBack, so CallBack runs only
 * on the cancel path.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

namespace QFramework.Example
{
	// Generate Id:b37800e9-ff83-4169-bd7f-a38369025d64
	public class PolyphoneResurrectUIData : UIPanelData
	{
		public Action CallBack;
		public int count;
	}
	public class PolyphoneResurrectUI : UIPanel
	{

		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Text Txt_Title;
		[SerializeField] public Image Btn_Cancle;
		[SerializeField] public Image Btn_FuHuo;
#pragma warning restore 0109
		#endregion

		#region Message Define
		public const string NAME = "PolyphoneResurrectUI";

		#endregion

		PolyphoneResurrectUIData mPrivateData;
		
		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
        {
			mData = uiData as PolyphoneResurrectUIData ?? new PolyphoneResurrectUIData();
            Txt_Title.text = string.Format("观看广告可以复活并且增加剩余次数{0}次", mData.count.ToString());
			Btn_Cancle.AddOnClick((go) =>
			{
				CloseSelf();
				// CallBack may be null, in which case nothing further runs.
				mData.CallBack?.Invoke();
			});

			Btn_FuHuo.AddOnClick((go) =>
			{
				FnDoLookAd();
			});
		}

		void FnDoLookAd()
		{
			// The revive button is hidden first so the ad cannot be asked for twice; a failed ask
			// shows it again.
			Btn_FuHuo.SetActive(false);
			PolyphoneLogicData polyData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
            if (polyData.Int_AdPlatform == 0)
            {
				// Ad platform 0 skips the ad and revives straight away.
				FnResurrect();
			}
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
					Txt_Title.text = "当前未联网，无法获取广告！";
					Btn_FuHuo.SetActive(true);
                }
                else
                {
					// The mask covers the wait while the ad loads.
					UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.Forward, new LoadingMaskUIData() { Content = "加载中" });
					GameLogic.Instance.Cls_Advertising.LoadRewardAd((ad) => 
					{
						if (ad != null)
						{
							GameLogic.Instance.Cls_Advertising.ShowRewardAd(()=> 
							{ 
								FnResurrect();
								UIManager.Instance.CloseUI<LoadingMaskUI>();
							});

							// Opening the mask with CloseTimer 2 lets its own countdown close it
							// about two seconds later. The ad's finish callback also closes the
							// mask after it revives.
							UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.Forward, new LoadingMaskUIData() { Content = "加载中" , CloseTimer = 2});
						}
						else
						{
							// No ad came back: the mask is closed now and the button is shown
							// again for another try.
							UIManager.Instance.CloseUI<LoadingMaskUI>();
							Txt_Title.text = "当前无广告，请稍后再试！";
							Btn_FuHuo.SetActive(true);
						}
					});
                }
			}

		}
		void FnResurrect()
		{
			CloseSelf();
			this.SendEvent<QMsgPolyGameID>(QMsgPolyGameID.AdForResurrect);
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
		
		public PolyphoneResurrectUIData mData
		{
			get => mPrivateData ?? (mPrivateData = new PolyphoneResurrectUIData());

			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Txt_Title = null;
			Btn_Cancle = null;
			Btn_FuHuo = null;
			
			mData = null;
		}
	}
}
