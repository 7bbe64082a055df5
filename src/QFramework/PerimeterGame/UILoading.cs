using System;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.PerimeterGame
{
    public class UILoadingData : UIPanelData
    {
        /// <summary>
        /// Starts the download; run when the panel opens.
        /// </summary>
        public Action HotFix;
    }

    /// <summary>
    /// Download progress of a hot update: shows Const.flt_Progress and closes itself at 1.
    /// </summary>
    public class UILoading : UIPanel
    {
        #region uiPart
#pragma warning disable 0109

        [SerializeField] public Text Txt_Progress;
        [SerializeField] public RectTransform Rt_ProgressBar;
#pragma warning restore 0109
        #endregion

        #region Message Define
        public const string NAME = "UILoading";

        #endregion

        protected override void OnOpen(IUIData uiData)
        {
            mData = uiData as UILoadingData ?? new UILoadingData();
            // The progress is shared and may still hold 1 from an earlier download.
            Const.flt_Progress = 0;
            FnShowProgress(0);
            if (mData.HotFix != null)
            {
                mData.HotFix();
            }
        }

        private void Update()
        {
            float progress = Mathf.Clamp01(Const.flt_Progress);
            FnShowProgress(progress);
            if (progress >= 1)
            {
                CloseSelf();
            }
        }

        /// <summary>
        /// Percent text, and the bar stretched to that part of its width.
        /// </summary>
        private void FnShowProgress(float progress)
        {
            Txt_Progress.text = (int)(progress * 100) + "%";
            Rt_ProgressBar.localScale = new Vector3(progress, 1, 1);
        }

        private UILoadingData mPrivateData = null;

        public UILoadingData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UILoadingData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        protected override void ClearUIComponents()
        {
            Txt_Progress = null;
            Rt_ProgressBar = null;

            mData = null;
        }
    }
}
