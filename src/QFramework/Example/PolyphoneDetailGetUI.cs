/*
 * Offers to reveal a puzzle's detailed answer in exchange for watching a rewarded ad. On confirm
 * it first checks that an ad platform is set and then that the device is online. It then shows a
 * loading mask while an ad loads, and a shown ad opens PolyphoneDetailUI with the same Hint and
 * DetailAnswer. Each path that closes the panel goes through CloseUI, which sends
 * PolyGameQMsg(false,0) to pair with the PolyGameQMsg(true,0) sent in OnInit.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using QFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace QFramework.Example
{
    public class PolyphoneDetailGetUIData : UIPanelData
    {
        public string Hint;
        public string DetailAnswer;
    }
    public class PolyphoneDetailGetUI : UIPanel
    {
        PolyphoneLogicData mPolyData;

        public const string NAME = "PolyphoneDetailGetUI";

        [SerializeField]
        public Image Btn_Cancle;
        [SerializeField]
        public Image Btn_Confirm;

        private PolyphoneDetailGetUIData mPrivateData;

        protected override void ProcessMsg(int eventId, QMsg msg)
        {
        }

        protected override void OnInit(IUIData uiData)
        {
            // Fetched once at init. FnLookAdHandle reads its Int_AdPlatform, and a value of 0
            // makes the handler show a tip instead of loading an ad.
            mPolyData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
            mData = uiData as PolyphoneDetailGetUIData ?? new PolyphoneDetailGetUIData();
            SendMsg(new PolyGameQMsg(true,0));

            Btn_Cancle.AddOnClick((go) =>
            {
                CloseUI();
                // Cancel also sends PoQMsg(false) after closing, which the confirm path does not
                // do.
                this.SendMsg(new PoQMsg(false));
            }, true);

            Btn_Confirm.AddOnClick((go) =>
            {
                this.FnLookAdHandle();
            },true);
            
        }

        void FnLookAdHandle()
        {
            // The platform check runs before the network check, so with platform 0 and no network
            // the user sees the no-ad tip, not the offline tip.
            if(mPolyData.Int_AdPlatform == 0)
            {
                CloseUI();
                UIManager.Instance.OpenUI<PolyphoneTipUI>(UILevel.Forward, new PolyphoneTipUIData() { text = "当前无广告，请稍后再试！" });
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                CloseUI();
                UIManager.Instance.OpenUI<PolyphoneTipUI>(UILevel.Forward, new PolyphoneTipUIData() { text = "当前未联网，无法获取广告！" });
                MyDebug.Log("当前未联网，无法获取广告！");
                return;
            }
            // The mask stays up during the asynchronous load. The failure branch closes it, while
            // the success branch reopens it with a 2 second CloseTimer and closes it again once
            // the ad callback runs.
            UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.Forward, new LoadingMaskUIData { Content = "加载中" });
            GameLogic.Instance.Cls_Advertising.LoadRewardAd((ad) => {

                if (ad != null)
                {
                    GameLogic.Instance.Cls_Advertising.ShowRewardAd(() => {
                        // Runs after the reward ad completes: the detail panel opens first, then
                        // the loading mask is closed.
                        FnOpenDetail();
                        UIManager.Instance.CloseUI<LoadingMaskUI>();
                    });
                    UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.Forward, new LoadingMaskUIData { Content = "加载中", CloseTimer = 2f });
                }
                else
                {
                    CloseUI();
                    UIManager.Instance.CloseUI<LoadingMaskUI>();
                    UIManager.Instance.OpenUI<PolyphoneTipUI>(UILevel.Forward, new PolyphoneTipUIData() { text = "当前无广告，请稍后再试！" });
                }

            });

        }

        void FnOpenDetail()
        {
            CloseUI();
            // Copies only Hint and DetailAnswer, and PolyphoneDetailUI expects both to contain a
            // '|' separator.
            PolyphoneDetailUIData DUIData = new PolyphoneDetailUIData()
            {
                DetailAnswer = mData.DetailAnswer,
                Hint = mData.Hint
            };

            UIManager.Instance.OpenUI<PolyphoneDetailUI>(UILevel.Forward, DUIData);
        }

        void CloseUI()
        {
            SendMsg(new PolyGameQMsg(false,0));
            CloseSelf();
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

        public PolyphoneDetailGetUIData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new PolyphoneDetailGetUIData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        protected override void ClearUIComponents()
        {
            Btn_Cancle = null;
            Btn_Confirm = null;
            mData = null;
        }
    }
}
