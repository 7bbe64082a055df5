using System.Collections.Generic;
using UnityEngine;

namespace QFramework.Example
{
    /// <summary>
    /// Short tips over the game: each new tip shows at Rt_TipsRoot and pushes the shown ones up;
    /// a tip fades on its own and comes back to the pool.
    /// </summary>
    public class UITips : UIPanel
    {
        #region uiPart
#pragma warning disable 0109

        [SerializeField] public RectTransform Rt_TipsRoot;
        [SerializeField] public TipsShow TipsItem;
#pragma warning restore 0109
        #endregion

        #region Message Define
        public const string NAME = "UITips";

        #endregion

        private LORSAFEN.MonoObjectPool<TipsShow> mTipsPool;
        private List<TipsShow> mShowList = new List<TipsShow>();
        private int mTipsId;

        protected override void OnInit(IUIData uiData)
        {
            // The template stays hidden; every tip is a copy of it under the tips root.
            TipsItem.gameObject.SetActive(false);
            mTipsPool = new LORSAFEN.MonoObjectPool<TipsShow>(() =>
            {
                var go = Instantiate(TipsItem.gameObject, Rt_TipsRoot);
                return go.GetComponent<TipsShow>();
            }, item =>
            {
                item.b_isActive = false;
                item.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Shows text as a new tip; the tips already shown move up one place, the oldest of three
        /// goes away.
        /// </summary>
        public void FnPopupTips(string text)
        {
            // A copy, because a tip pushed past the top recycles itself and leaves the list.
            var shown = new List<TipsShow>(mShowList);
            for (int i = 0; i < shown.Count; i++)
            {
                shown[i].ChangeType();
            }

            var tips = mTipsPool.Allocate();
            tips.cls_TipsControl = this;
            tips.n_id = ++mTipsId;
            tips.transform.SetAsLastSibling();
            tips.Init();
            tips.Show(text);
            mShowList.Add(tips);
        }

        /// <summary>
        /// Takes the tip with that id back into the pool; an id no longer shown is ignored.
        /// </summary>
        public void FnRecycleTips(int id)
        {
            var tips = mShowList.Find(x => x.n_id == id);
            if (tips == null)
            {
                return;
            }

            mShowList.Remove(tips);
            mTipsPool.Recycle(tips);
        }

        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            mShowList.Clear();
            if (mTipsPool != null)
            {
                mTipsPool.Dispose();
                mTipsPool = null;
            }
        }

        protected override void ClearUIComponents()
        {
            Rt_TipsRoot = null;
            TipsItem = null;
        }
    }
}
