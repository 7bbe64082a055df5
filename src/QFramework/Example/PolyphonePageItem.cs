/*
 * A page of twelve level slots built from a template page. CopySelf clones this page, sizes it to
 * the screen width and fills it from PolyphoneLogicData. For each level that exists, it clones the
 * page's level-item template; Unity remaps that template reference to the clone's own child.
 */
using System.Collections.Generic;
using DG.Tweening;
using LORSAFEN.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class PolyphonePageItem : UIElement
	{

		#region uiPart
#pragma warning disable 0109

		[SerializeField] public PolyoneLevelItem PolyphoneLevelItem;

#pragma warning restore 0109
		#endregion
		public List<PolyoneLevelItem> levelList = new List<PolyoneLevelItem>();

		public PolyphonePageItem CopySelf(int pageNum)
		{
			var item = UnityEngine.Object.Instantiate(gameObject, transform.parent).GetComponent<PolyphonePageItem>();
			item.SetActive(true);
			item.SetLocalIdentity();
			var rect = item.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(UIManager.Instance.GetResolution().x, rect.sizeDelta.y);

			PolyphoneLogicData data = LORSAFEN.Singleton<LogicDataMgr>.Instance.GetLogicData<PolyphoneLogicData>();
			for (var i = 0; i < 12; i++)
			{
				// Page numbers start at 0. Example: page 1 covers levels 13 to 24.
				int level = pageNum * 12 + i + 1;
				PolyphoneLevelCache polyphoneLevelCache = data.PolyCacheList.Find(x => x.Level == level);
				if (polyphoneLevelCache != null)
				{
					item.levelList.Add(item.PolyphoneLevelItem.CopySelf(polyphoneLevelCache));
				}
				else
				{
					// An empty RectTransform holds the slot, so the layout keeps later levels in
					// their places.
					var null_ = new GameObject("OnlyForAutoLayout").AddComponent<RectTransform>();
					null_.SetParent(item.transform);
				}
			}

			// The template is hidden only after the loop, so every copy is made before it goes
			// inactive.
			item.PolyphoneLevelItem.SetActive(false);

			return item;
		}
		/// <summary>
		///     组件名称（请勿修改）
		/// </summary>
		public override string ComponentName { get { return "PolyphonePageItem"; } }

		protected override void OnBeforeDestroy()
		{
		}

		public void Clear()
		{
			PolyphoneLevelItem = null;
		}
	}
}
