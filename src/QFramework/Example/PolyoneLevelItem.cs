/*
 * One level button in a level-select grid. FnInit binds a LevelCache and shows its number;
 * CopySelf clones the item beside itself and then calls FnInit. Refresh sets the star sprites,
 * crown, lock and icon from the bound cache, and it runs again on every enable. A click sends the
 * bound cache as a PoQMsg when the level is unlocked, and otherwise pops up a tip.
 */
using System;
using LORSAFEN.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class PolyoneLevelItem : UIElement
	{
		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Image Img_LevelIcon;
		[SerializeField] public Text Txt_LevelNum;
		[SerializeField] public RectTransform Rt_ScoreRoot;
		[SerializeField] public Image Img_Score1;

		[SerializeField] public Image Img_Score2;

		[SerializeField] public Image Img_Score3;

		[SerializeField] public Image Img_Lock;
		[SerializeField] public Image Img_Crown;

#pragma warning restore 0109
		#endregion

		/// <summary>
		///     组件名称（请勿修改）
		/// </summary>
		public override string ComponentName { get { return "PolyoneLevelItem"; } }

		/// <summary>
		/// Written only by Refresh; the click handler reads it instead of checking the unlock rule
		/// again.
		/// </summary>
		[HideInInspector] public bool IsLevelUnlock = false;

		public PolyphoneLogicData polyphoneLogicData;
		public LevelCache CurLevelCache;

		private void Awake()
		{
			Img_LevelIcon.AddOnClick(go =>
			{
				if (IsLevelUnlock)
				{
					SendMsg(new PoQMsg(CurLevelCache));
				}
				else
				{
					UIMgr.GetPanel<UITips>().FnPopupTips("当前关卡未解锁");
				}
			});
		}

		private void OnEnable()
		{
			Refresh();
		}

		public void FnInit(LevelCache curLevelCache)
		{
			polyphoneLogicData = LORSAFEN.Singleton<LogicDataMgr>.Instance.GetLogicData<PolyphoneLogicData>();

			//默认归零
			SetLocalIdentity();
			Txt_LevelNum.text = curLevelCache.Level.ToString();

			CurLevelCache = curLevelCache;
			Refresh();
		}

		private void Refresh()
		{
			// Covers enables that happen before FnInit has bound a cache.
			if (CurLevelCache == null) return;

			//星星
			FnSetScoreIcon();

			//关卡解锁状态
			var unlock = CurLevelCache.Score > 0 ||
			             CurLevelCache.LastLevelCache == null ||
			             CurLevelCache.LastLevelCache.Score > 0;
			// A level is unlocked when it has its own score, has no previous level, or its
			// previous level scored. Example: score 0 with a previous score of 2 is unlocked;
			// score 0 with a previous score of 0 is locked.
			IsLevelUnlock = unlock;
			Img_Lock.SetActive(!unlock);
			Txt_LevelNum.SetActive(unlock);
			Rt_ScoreRoot.SetActive(unlock);

			//关卡图标
			var iconStr = IsLevelUnlock ? "btn_guanka1" : "btn_guanka2";
			Img_LevelIcon.sprite = AtlasManager.Instance.FnGetSprite("PolyResAtlas", iconStr);
		}

		public void FnSetScoreIcon()
		{
			var star1Sp =
				AtlasManager.Instance.FnGetSprite("PolyResAtlas", "img_gkxx1");
			var star2Sp =
				AtlasManager.Instance.FnGetSprite("PolyResAtlas", "img_gkxx2");
			// Score counts the lit stars. Score 2 gives the lit sprite to the first two slots and
			// the unlit one to the third; any score of 3 or more lights all three.
			Img_Score1.sprite = CurLevelCache.Score >= 1 ? star1Sp : star2Sp;
			Img_Score2.sprite = CurLevelCache.Score >= 2 ? star1Sp : star2Sp;
			Img_Score3.sprite = CurLevelCache.Score >= 3 ? star1Sp : star2Sp;

			Img_Crown.SetActive(CurLevelCache.HasCrown);
		}

		public PolyoneLevelItem CopySelf(LevelCache curLevelCache)
		{
			// The clone is parented beside this item, so it joins the same layout.
			var item = UnityEngine.Object.Instantiate(gameObject, transform.parent).GetComponent<PolyoneLevelItem>();
			item.FnInit(curLevelCache);
			return item;
		}

		public void Clear()
		{
			Img_LevelIcon = null;
			Txt_LevelNum = null;
			Rt_ScoreRoot = null;
			Img_Score1 = null;
			Img_Score2 = null;
			Img_Score3 = null;
			Img_Lock = null;
			Img_Crown = null;
		}
	}
}
