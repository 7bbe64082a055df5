using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
    /// <summary>
    /// The box of other apps: one entry per app link the version server sent ("name|icon|link");
    /// a click on an entry opens its link.
    /// </summary>
    public class UIGameBox : UIPanel
    {
        #region uiPart
#pragma warning disable 0109

        [SerializeField] public RectTransform Rt_AppList;
        [SerializeField] public Text Txt_AppName;
#pragma warning restore 0109
        #endregion

        #region Message Define
        public const string NAME = "UIGameBox";

        #endregion

        private List<GameObject> mAppItems = new List<GameObject>();

        protected override void OnInit(IUIData uiData)
        {
            // The entry is a template; the list is built from copies of it.
            Txt_AppName.gameObject.SetActive(false);
        }

        protected override void OnOpen(IUIData uiData)
        {
            FnRefreshList();
        }

        /// <summary>
        /// Rebuilds the entries from Const.list_postAppInfo; none when no links were received.
        /// </summary>
        private void FnRefreshList()
        {
            for (int i = 0; i < mAppItems.Count; i++)
            {
                // Hidden at once, since the destroy only takes effect at the end of the frame.
                mAppItems[i].SetActive(false);
                Destroy(mAppItems[i]);
            }
            mAppItems.Clear();

            if (Const.list_postAppInfo == null)
            {
                return;
            }

            for (int i = 0; i < Const.list_postAppInfo.Count; i++)
            {
                string[] info = Const.list_postAppInfo[i].Split('|');
                string appName = info[0];
                string link = info.Length > 2 ? info[2] : "";

                var item = Instantiate(Txt_AppName.gameObject, Rt_AppList);
                item.name = "App_" + i;
                item.GetComponent<Text>().text = appName;
                item.SetActive(true);
                item.GetComponent<Text>().AddOnClick(go =>
                {
                    if (!string.IsNullOrEmpty(link))
                    {
                        Application.OpenURL(link);
                    }
                });
                mAppItems.Add(item);
            }
        }

        protected override void ClearUIComponents()
        {
            Rt_AppList = null;
            Txt_AppName = null;
        }
    }
}
