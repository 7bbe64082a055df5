/*
 * Fills one page of level buttons from a slice of level caches and keeps each button's look in
 * step with that level's score and lock state. A caller clones a template page with CopySelf,
 * which calls FnInit to bind each button slot to one level in order. The slot-to-level pairs are
 * kept in levelCacheDic so that OnEnable can redraw every bound button whenever the page becomes
 * active again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN;
using LORSAFEN.Extension;

namespace QFramework.Example
{
	public class PolyNewPageItem : UIElement
	{
		[SerializeField] private List<Transform> LevelTrList;
		Dictionary<Transform, PolyphoneLevelCache> levelCacheDic = new Dictionary<Transform, PolyphoneLevelCache>();

		[SerializeField] public Text Txt_RangeTitle;
	
		/// <summary>
		/// Clones this object under the same parent, so the copies sit beside the template. The
		/// copy is initialised and shown, not this instance.
		/// </summary>
		public PolyNewPageItem CopySelf(List<PolyphoneLevelCache> levelCacheList)
		{
			var copy = Instantiate(gameObject, transform.parent).GetComponent<PolyNewPageItem>();
			copy.FnInit(levelCacheList);
			copy.SetActive(true);
			return copy;
		}
	
		/// <summary>
		/// Needs a non-empty list, since the title reads its first and last entries. Needs at least
		/// as many LevelTrList slots as entries, and slots past the list's end are left untouched.
		/// A second call on the same page throws, because levelCacheDic.Add rejects a button that
		/// is already bound.
		/// </summary>
		public void FnInit(List<PolyphoneLevelCache> levelCacheList)
		{
			Txt_RangeTitle.text = "关卡 " + levelCacheList[0].Level + "-" + levelCacheList[levelCacheList.Count - 1].Level;

			for (int i = 0; i < levelCacheList.Count; i++)
			{
				var levelBtn = LevelTrList[i];
				var level = levelCacheList[i];

				levelBtn.SetActive(true);
				
				FnBindClick(levelBtn, level);
				FnRefresh(levelBtn, level);
				levelCacheDic.Add(levelBtn, level);
			}
		}

		private void FnBindClick(Transform levelTr, PolyphoneLevelCache levelCch)
		{
			levelTr.Find("LevelId").GetComponent<Text>().text = levelCch.Level.ToString();
			
			levelTr.AddOnClick(go =>
			{
				// The unlock check is repeated at click time, so a level unlocked after binding
				// becomes clickable without rebinding.
				if (levelCch.LastLevelCache == null || levelCch.LastLevelCache.Score > 0)
				{
					SendMsg(new PoQMsg(levelCch));
				}
				else
				{
					UIMgr.GetPanel<UITips>().FnPopupTips("当前关卡未解锁");
				}
			});
		}

		private void FnRefresh(Transform levelTr, PolyphoneLevelCache levelCch)
		{
			// A level is open when it has no previous level or the previous one scored above zero.
			// For example, level 3 opens once level 2 has a score of 1 or more.
			var isOpen = levelCch.LastLevelCache == null || levelCch.LastLevelCache.Score > 0;
			var spriteName = isOpen ? "btn_guanka1" : "btn_guanka2";
			levelTr.GetComponent<Image>().sprite = AtlasManager.Instance.FnGetSprite("PolyResAtlas", spriteName);
			
			var starSpriteS = AtlasManager.Instance.FnGetSprite("PolyResAtlas", "img_gkxx1");
			var starSpriteN = AtlasManager.Instance.FnGetSprite("PolyResAtlas", "img_gkxx2");
			var star1 = levelTr.Find("Star1").GetComponent<Image>();
			// A score of 2 lights Star1 and Star2 and leaves Star3 unlit. A locked level hides all
			// three stars.
			star1.sprite = levelCch.Score >= 1 ? starSpriteS : starSpriteN;
			star1.SetActive(isOpen);
			var star2 = levelTr.Find("Star2").GetComponent<Image>();
			star2.sprite = levelCch.Score >= 2 ? starSpriteS : starSpriteN;
			star2.SetActive(isOpen);
			var star3 = levelTr.Find("Star3").GetComponent<Image>();
			star3.sprite = levelCch.Score >= 3 ? starSpriteS : starSpriteN;
			star3.SetActive(isOpen);
			
			levelTr.Find("Lock").SetActive(!isOpen);
			levelTr.Find("Crown").SetActive(isOpen && levelCch.HasCrown);
			levelTr.Find("LevelId").SetActive(isOpen);
		}

		private void OnEnable()
		{
			if (levelCacheDic != null)
			{
				levelCacheDic.ForEach((k, v) =>
				{
					FnRefresh(k, v);
				});
			}
		}

		public void Clear()
		{
			Txt_RangeTitle = null;
		}

		public override string ComponentName => "PolyNewPageItem";
	}
}
