/*
 * Defines the message type the menu panels exchange and the level-selection screen. Each PoQMsg
 * constructor fixes the event id and fills only its own payload field. PolyphoneEnterItem splits
 * the shared level list into pages of 12, cloned from a template page. It polls the shared data
 * each frame to update the energy, score and crown labels. It slides itself in or out when
 * ProcessMsg calls FnDoActive, and scrolls to the page of the level to play next.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN;
using LORSAFEN.Extension;

namespace QFramework.Example
{
	public class PoQMsg : QMsg
	{
		public Type winType;
		public int Score;
		public bool HasCrown;
		public LevelCache levelChe;

		public string UmengSt;

		public bool IsActvieBannerAd;
		
		/// <summary>
		/// The constructor picked sets the event id: a Type gives ChangePanel, a score and crown
		/// give GameResult, a LevelCache gives GameStart, a string gives UmengStatus, and a bool
		/// gives ActiveBannerAd.
		/// </summary>
		public PoQMsg(Type type) : base((int)QMsgPoID.ChangePanel)
		{
			winType = type;
		}
		
		public PoQMsg(int score, bool hasCrown) : base((int)QMsgPoID.GameResult)
		{
			Score = score;
			HasCrown = hasCrown;
		}
		
		public PoQMsg(LevelCache levelCache) : base((int)QMsgPoID.GameStart)
		{
			levelChe = levelCache;
		}

		public PoQMsg(string umeng) : base((int) QMsgPoID.UmengStatus)
		{
			UmengSt = umeng;
		}

		public PoQMsg(bool isActvieBannerAd) : base((int)QMsgPoID.ActiveBannerAd)
		{
			IsActvieBannerAd = isActvieBannerAd;
		}
	}

	public class PolyphoneEnterItem : UIElement
	{
		public List<PolyNewPageItem> mPageList = new List<PolyNewPageItem>();
		public List<Transform> mPageIndication = new List<Transform>();
		
		[SerializeField]
		public ScrollRect LevelScrollView;
		[SerializeField]
		public PolyNewPageItem mPolyNewPageItem;
		[SerializeField]
		public Text Txt_Physical;
		[SerializeField]
		public Image Img_AddPhysical;
		[SerializeField]
		public Text Txt_Score;
		[SerializeField]
		public Text Txt_Crown;
		[SerializeField]
		public Image Img_Back;
		[SerializeField]
		public RectTransform Tr_AllPassFlag;
		[SerializeField]
		public RectTransform Tr_EffectPos;
		[SerializeField]
		public Image Img_AllPassMask;
		[SerializeField]
		public Animator Tr_PolyphoneSuccPet;
	
		private int mDisplayPhysicalCount = -1;
		private int mDisplayScoreCount = -1;
		private int mDisplayCrownCount = -1;
		
		private Tweener mSelfTweener;
		private bool mIsAddPhysicalBtnShow;
		private PolyphoneLogicData mPoLData;

		private void Start()
		{
			mPoLData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
			
			// With 30 levels this makes 2 full pages, for levels 1-12 and 13-24, followed by a
			// page of the 6 levels left over.
			int pageCount = mPoLData.PolyCacheList.Count / 12;

			for (int i = 0; i < pageCount; i++)
			{
				mPageList.Add(mPolyNewPageItem.CopySelf(mPoLData.PolyCacheList.GetRange(i * 12, 12)));
			}

			int residue = mPoLData.PolyCacheList.Count % 12;
			if (residue > 0)
			{
				mPageList.Add(mPolyNewPageItem.CopySelf(mPoLData.PolyCacheList.GetRange(pageCount * 12, residue)));
			}
			
			// The template is removed once all pages have been cloned from it.
			Destroy(mPolyNewPageItem.gameObject);
			
			Img_Back.AddOnClick(go =>
			{
				SendMsg(new PoQMsg(typeof(PolyphoneLoginItem)));
			});
			
			Img_AddPhysical.AddOnClick(go =>
			{
				UIManager.Instance.OpenUI<PolyphonePhysicalUI>(UILevel.Forward);
			});
			
			Img_AllPassMask.AddOnClick(go =>
			{
				Tr_AllPassFlag.SetActive(false);
			});

			Img_AddPhysical.SetActive(false);
			
			mIsAddPhysicalBtnShow = false;
			
			FnAutoTuning();
			
			// FnAutoTuning above activates the object, so it is hidden again here until FnShow or
			// FnDoActive brings it in.
			gameObject.SetActive(false);
		}

		private void Update()
		{
			// Labels are rewritten only when a value changes, and the -1 starting values force the
			// first write.
			if (mIsAddPhysicalBtnShow != mPoLData.ResidualPhysical < mPoLData.MaxPhysicalConfig)
			{
				mIsAddPhysicalBtnShow = mPoLData.ResidualPhysical < mPoLData.MaxPhysicalConfig;
				Img_AddPhysical.SetActive(mIsAddPhysicalBtnShow);
			}
			
			if (mDisplayPhysicalCount != mPoLData.ResidualPhysical)
			{
				mDisplayPhysicalCount = mPoLData.ResidualPhysical;
				Txt_Physical.text = mDisplayPhysicalCount + "/" + mPoLData.MaxPhysicalConfig;
			}

			if (mDisplayScoreCount != mPoLData.TotalScore)
			{
				mDisplayScoreCount = mPoLData.TotalScore;
				Txt_Score.text = mDisplayScoreCount.ToString();
			}

			if (mDisplayCrownCount != mPoLData.TotalCrown)
			{
				mDisplayCrownCount = mPoLData.TotalCrown;
				Txt_Crown.text = mDisplayCrownCount.ToString();
			}
		}
		
		private Tweener mAutoTuningTweener;
		private void FnAutoTuning()
		{
			gameObject.SetActive(true);
			
			if (mAutoTuningTweener != null)
			{
				// The previous scroll tween is killed so that two tweens don't compete for the
				// content position.
				mAutoTuningTweener.Kill();
			}
			
			var currentPass = mPoLData.PolyCacheList.Find((x) =>
			{
				// The level to play next is the first one that is unlocked but still has no score.
				return (x.LastLevelCache == null && x.Score <= 0) || (x.LastLevelCache != null && x.LastLevelCache.Score > 0 && x.Score <=  0);
			});

			var tarPage = 0;
			if (currentPass == null)
			{
				// When every level has a score, the last page is targeted. Otherwise a level's
				// page is (Level - 1) / 12, so level 14 lands on page 1 and the content scrolls by
				// one cell height.
				tarPage = mPageList.Count - 1;
			}
			else
			{
				tarPage = (currentPass.Level - 1)/ 12;
			}
			
			LevelScrollView.StopMovement();
			var height = LevelScrollView.content.GetComponent<GridLayoutGroup>().cellSize.y;

			mAutoTuningTweener = LevelScrollView.content.DOAnchorPos(new Vector2(0,  height * tarPage), 0.1f);
		}

		public void FnShow()
		{
			if (mSelfTweener != null)
			{
				mSelfTweener.Kill();
				mSelfTweener = null;
			}
			
			gameObject.SetActive(true);
			GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			FnAutoTuning();
			FnAllPassEffect();
		}
		
		public void FnDoActive(bool isActive)
		{
			FnAllPassEffect();
			
			if (isActive)
			{
				FnAutoTuning();
			}
			
			if (mSelfTweener != null)
			{
				// DOTween's Kill does not run OnComplete by default, so an interrupted slide-out
				// leaves the object active.
				mSelfTweener.Kill();
			}
			
			var selfRt = GetComponent<RectTransform>();
			if (isActive)
			{
				gameObject.SetActive(true);

				// Slides in from one screen width to the right. Sliding out moves one width to the
				// left and deactivates the object on completion.
				selfRt.SetAnchoredPositionX(UIManager.Instance.GetResolution().x);
				mSelfTweener = selfRt.DOAnchorPos(Vector2.zero, 0.4f).OnComplete(() =>
				{
					mSelfTweener = null;
				});
			}
			else
			{
				var tarPos = new Vector2(-UIManager.Instance.GetResolution().x, selfRt.anchoredPosition.y);
				mSelfTweener = selfRt.DOAnchorPos(tarPos, 0.4f).OnComplete(() =>
				{
					mSelfTweener = null;
					gameObject.SetActive(false);
				});
			}
		}

		private void FnAllPassEffect()
		{
			var data = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();

			const string KEY_S = "PolyAllLevelPass";
			// The flag shows once, when the last level first has a score. The PlayerPrefs key is
			// cleared whenever that level has no score, so the flag can show again later.
			if (data.PoLCacheList[data.PoLCacheList.Count - 1].Score > 0)
			{
				if(!PlayerPrefs.HasKey(KEY_S))
				{
					Tr_AllPassFlag.SetActive(true);
					PlayerPrefs.SetString(KEY_S, "");
				}
			}
			else if (PlayerPrefs.HasKey(KEY_S))
			{
				PlayerPrefs.DeleteKey(KEY_S);
			}
		}

		public void Clear()
		{
			LevelScrollView = null;
			mPolyNewPageItem = null;
			Txt_Physical = null;
			Img_AddPhysical = null;
			Txt_Score = null;
			Txt_Crown = null;
			Img_Back = null;
			Tr_AllPassFlag = null;
			Tr_EffectPos = null;
			Img_AllPassMask = null;
			Tr_PolyphoneSuccPet = null;
		}

		public override string ComponentName => "PolyphoneEnterItem";
	}
}
