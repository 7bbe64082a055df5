/*
 * Shows the level result. OnInit hands score, crown flag and hint to the score card, shows the
 * next-level button only for a scored level that has a following level, gives a failed result's
 * halo its own material, and may open a full-screen ad. The three buttons raise select, next-level
 * and restart events for other listeners; only the exit button also closes this panel.
 */
using ByteDance.Union;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

namespace QFramework.Example
{
    public class PolyphoneEndUIData : UIPanelData
    {
        public int Score { get; set; }
        public bool HasCrwon { get; set; }
        public string Hint { get; set; }
        public bool HasNextLevel { get; set; }
    }
    // Generate Id:3f878ac4-8ca6-4a10-949c-9e97e9eae663
    public class PolyphoneEndUI : UIPanel
    {
        public const string NAME = "PolyphoneEndUI";

        [SerializeField]
        public Image Tr_GuangQuan;
        [SerializeField]
        public PolyEndScoreItem PolyEndScoreItem;
        [SerializeField]
        public Image Btn_Retry;
        [SerializeField]
        public Image Btn_Exit;
        [SerializeField]
        public Image Btn_Next;

        private PolyphoneEndUIData mPrivateData = null;

        protected override void OnInit(IUIData uiData)
		{
			mData = uiData as PolyphoneEndUIData ?? new PolyphoneEndUIData();
            PolyEndScoreItem.FnSetScoreDisplay(mData.Score, mData.HasCrwon, mData.Hint);
            bool hasScore = mData.Score > 0;
            Btn_Next.SetActive(hasScore && mData.HasNextLevel);

            if (!hasScore)
            {
                // A failed result gets a new material built at runtime from this shader rather
                // than editing the shared one; the Score <= 0 test here matches the one in
                // OnBeforeDestroy.
                Tr_GuangQuan.material = new Material(Shader.Find("Xy/UI/PartArea"));           
            }

            FnForceAd();
            SendMsg(new PoQMsg(true));
        }

        protected override void RegisterUIEvent()
        {
            base.RegisterUIEvent();
            Btn_Exit.AddOnClick(go =>
            {               
                this.SendEvent<QMsgPoID>(QMsgPoID.GameToSelectPanel);
                 CloseSelf();
            });

            // Next and retry only raise events and leave this panel open; the game panel's
            // OnBeforeDestroy closes it.
            Btn_Next.AddOnClick(go =>
            {
                this.SendEvent<QMsgPoID>(QMsgPoID.GameNextLevel);
            });

            Btn_Retry.AddOnClick(go =>
            {
                this.SendEvent<QMsgPoID>(QMsgPoID.GameRestart);
            });

        }

        private void FnForceAd()
        {
            // The counter is kept in PlayerPrefs, so it carries across sessions and rises by one
            // on every init of this panel.
            int count = PlayerPrefs.GetInt("POLYPHONE_FORCEAD", 0);
            count += 1;           
            PlayerPrefs.SetInt("POLYPHONE_FORCEAD", count);

            // The int counter is taken modulo a float config value, so with value 3 an ad is tried
            // on counts 3, 6, 9 and so on. With 0 the remainder is NaN, which never equals 0, so
            // no ad is tried.
            if (count % GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<GlobalDataControl>().
                GetValueById(1022).TryToFloatOrZero() != 0)
            {             
                return;
            }
            if (LORSAFEN.Singleton<LogicDataMgr>.Instance.GetLogicData<PolyphoneLogicData>().Int_AdPlatform == 0
                || Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }

            // A loading mask covers the screen while the ad loads; a null ad closes it at once.
            UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.Forward, new LoadingMaskUIData { Content = "加载中" });
            GameLogic.Instance.Cls_Advertising.LoadFullScreenVideoAd(ad =>
            {              
                if (ad != null)
                {
                    // A loaded ad is shown, and a mask with a 2-second close timer is opened right
                    // after; the show callback closes the mask.
                    GameLogic.Instance.Cls_Advertising.ShowFullScreenVideoAd(() =>
                    {
                        UIManager.Instance.CloseUI<LoadingMaskUI>();
                    });
                    UIManager.Instance.OpenUI<LoadingMaskUI>(UILevel.Forward, new LoadingMaskUIData { Content = "加载中", CloseTimer = 2f });
                }
                else
                {
                   UIManager.Instance.CloseUI<LoadingMaskUI>();
                }
            });
        }

        protected override void OnBeforeDestroy()
        {
            // The halo's own material of a failed result goes with the panel.
            if (mData.Score <= 0)
            {
                Destroy(Tr_GuangQuan.material);
            }
            base.OnBeforeDestroy();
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
		
		public PolyphoneEndUIData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new PolyphoneEndUIData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
            Tr_GuangQuan = null;
            PolyEndScoreItem = null;
            Btn_Retry = null;
            Btn_Exit = null;
            Btn_Next = null;
			
			mData = null;
		}
	}
}
