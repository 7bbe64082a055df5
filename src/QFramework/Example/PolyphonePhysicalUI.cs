/*
 * Stamina panel: shows current and maximum stamina, a countdown to the next recovery, and an offer
 * to refill by watching a reward ad. Update redraws both texts each frame from PolyphoneLogicData.
 * The ad button opens a LoadingMaskUI and loads an ad, then plays it if one came back. When the ad
 * finishes playing, the panel sends PhysicalRecoveryByAdd and closes both itself and the mask. In
 * either case, a coroutine closes the mask two seconds after loading returns.
 */
using System.Collections;
using LORSAFEN.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	// Generate Id:e5e3d570-f65c-4cd6-9d35-52ffc4420970
	public class PolyphonePhysicalUIData : UIPanelData
	{
	}

    /// <summary>
    ///     体力UI
    /// </summary>
    public class PolyphonePhysicalUI : UIPanel
    {
		/// <summary>
		/// The four slots receive the tens and units of the minutes and then of the seconds, giving
		/// mm:ss.
		/// </summary>
		string mTimeFormat = "{0}{1}:{2}{3}";

		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Text Txt_Physical;
		[SerializeField] public Text Txt_RecoveryTime;

		[SerializeField] public RectTransform Rt_LookAdTtile;
		[SerializeField] public Text Txt_RecoveryCount;
		[SerializeField] public Image Btn_LookAd;

		[SerializeField] public RectTransform Rt_NoAdd;
		[SerializeField] public Text Txt_NoAddTtitle;
		[SerializeField] public Image Btn_Close;

#pragma warning restore 0109
		#endregion

		#region Message Define
		public const string NAME = "PolyphonePhysicalUI";

        #endregion

		PolyphonePhysicalUIData mPrivateData;

		PolyphoneLogicData mPolyData;
		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
        {
			mData = uiData as PolyphonePhysicalUIData ?? new PolyphonePhysicalUIData();

			mPolyData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();

			Txt_RecoveryCount.text = "x" + mPolyData.RecoveryPhysicalByAd;

			// Ad platform 0 hides the ad offer from the start.
			if (mPolyData.Int_AdPlatform == 0 )
			{
				Rt_LookAdTtile.SetActive(false);
			}
			Btn_Close.AddOnClick((go) =>
			{
				CloseSelf();
			});
			Btn_LookAd.AddOnClick((go) =>
			{
				if (mPolyData.Int_AdPlatform == 0)
				{
					Rt_LookAdTtile.SetActive(false);
					Rt_NoAdd.SetActive(true);
				}
				else
				{
					// With no network, no ad is requested; the no-ad area shows a network error
					// text instead.
					if (Application.internetReachability == NetworkReachability.NotReachable)
					{
						Rt_LookAdTtile.SetActive(false);
						Rt_NoAdd.SetActive(true);
						Txt_NoAddTtitle.text = "网络异常，获取广告失败！";
						MyDebug.Log.Invoke("当前未联网，无法获取广告！");
					}
					else
					{
						UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.PopUI, new LoadingMaskUIData() { Content = "加载中" });
						GameLogic.Instance.Cls_Advertising.LoadRewardAd(FnLoadRewardAdCallBack);
					}
				}
			});
           
        }
		private void Update()
		{
			// The timer is cut to whole seconds, so 59.9 shows as 00:59.
			Txt_RecoveryTime.text = FnGetRecoveryTimeDisp((int)mPolyData.PhysicalRecoverTimer);
			Txt_Physical.text = mPolyData.ResidualPhysical + "/" + mPolyData.MaxPhysicalConfig;
		}

		void FnRewardAdPlayOverCallBack()
		{
			this.SendEvent<QMsgPoID>(QMsgPoID.PhysicalRecoveryByAdd);
			// Cancels the pending two-second mask close, since the mask is closed right here.
			StopAllCoroutines(); 
			CloseSelf();
			UIManager.Instance.CloseUI<LoadingMaskUI>();
		}
		void FnLoadRewardAdCallBack(ByteDance.Union.RewardVideoAd ad)
		{
			if (ad != null)
				GameLogic.Instance.Cls_Advertising.ShowRewardAd(FnRewardAdPlayOverCallBack);
			else
			{
				Rt_LookAdTtile.SetActive(false);
				Rt_NoAdd.SetActive(true);
			}

			// Stopping first leaves at most one pending mask close, even if this callback comes
			// more than once.
			StopAllCoroutines();
			StartCoroutine("FnCloseLoadingMask");
		}
		private IEnumerator FnCloseLoadingMask()
		{
			yield return new WaitForSeconds(2f);
			UIManager.Instance.CloseUI<LoadingMaskUI>();
		}
		string FnGetRecoveryTimeDisp(int second)
		{
			// Example: 125 seconds gives min 2 and sec 5, so the digits 0, 2, 0, 5 become 02:05.
			// 6000 seconds gives min 100, and min / 10 is 10, so it shows 100:00.
			int min = second / 60;
			int sec = second % 60;

			return string.Format(mTimeFormat, min / 10, min % 10, sec / 10, sec % 10);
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
		
		public PolyphonePhysicalUIData mData
		{
			get => mPrivateData ?? (mPrivateData = new PolyphonePhysicalUIData());

			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Txt_Physical = null;
			Txt_RecoveryTime = null;
			Rt_LookAdTtile = null;
			Txt_RecoveryCount = null;
			Btn_LookAd = null;
			Rt_NoAdd = null;
			Txt_NoAddTtitle = null;
			Btn_Close = null;
			
			mData = null;
		}
	}
}
