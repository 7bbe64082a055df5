/*
 * Asks the player to confirm a hot update: the caller opens it with a UIHotFixCheckData that holds
 * both version strings and the OK and Cancel actions. OnInit wires each button once. Each button
 * calls whatever action mData holds at click time, so data passed on a later open takes effect
 * without rewiring. OnOpen stores the data and fills the two version texts. Nothing here closes
 * the panel, so closing is left to the caller's actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.PerimeterGame
{
    public class UIHotFixCheckData : UIPanelData
    {
        public string Str_ServerVersion;
        public string Str_LocalVersion;
        public Action OnOk;
        public Action OnCancel;
    }

    /// <summary>
    /// Asks whether to download a newer version: shows both versions; OK and Cancel run the
    /// caller's actions.
    /// </summary>
    public class UIHotFixCheck : UIPanel
    {
        #region uiPart
#pragma warning disable 0109

        [SerializeField] public Text Txt_LocalVersion;
        [SerializeField] public Text Txt_ServerVersion;
        [SerializeField] public Image Btn_Ok;
        [SerializeField] public Image Btn_Cancel;
#pragma warning restore 0109
        #endregion

        #region Message Define
        public const string NAME = "UIHotFixCheck";

        #endregion

        protected override void OnInit(IUIData uiData)
        {
            // No click sound: the audio manager does not exist yet while versions are checked.
            Btn_Ok.AddOnClick(go =>
            {
                if (mData.OnOk != null)
                {
                    mData.OnOk();
                }
            }, false);
            Btn_Cancel.AddOnClick(go =>
            {
                if (mData.OnCancel != null)
                {
                    mData.OnCancel();
                }
            }, false);
        }

        protected override void OnOpen(IUIData uiData)
        {
            // A null argument or data of another type gives an empty data object: both texts are
            // cleared and both buttons do nothing.
            mData = uiData as UIHotFixCheckData ?? new UIHotFixCheckData();
            Txt_LocalVersion.text = mData.Str_LocalVersion;
            Txt_ServerVersion.text = mData.Str_ServerVersion;
        }

        private UIHotFixCheckData mPrivateData = null;

        public UIHotFixCheckData mData
        {
            get
            {
                // Created on first read, so a click before any open finds no actions instead of a
                // null data object.
                return mPrivateData ?? (mPrivateData = new UIHotFixCheckData());
            }
            set
            {
                // Kept as the base panel's data as well, so the framework and this panel hold the
                // same object.
                mUIData = value;
                mPrivateData = value;
            }
        }

        protected override void ClearUIComponents()
        {
            Txt_LocalVersion = null;
            Txt_ServerVersion = null;
            Btn_Ok = null;
            Btn_Cancel = null;

            mData = null;
        }
    }
}
