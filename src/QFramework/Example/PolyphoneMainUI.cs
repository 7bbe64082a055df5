/*
 * Runs the main menu panel and owns the saved progress, energy and sound settings held in the
 * shared PolyphoneLogicData. OnInit builds the linked list of levels, merges saved scores and
 * settings from PlayerPrefs, credits energy earned while away, and registers for every message id
 * between Start and End. ProcessMsg then drives the flow: switching sub-panels, launching a level,
 * recording a result, moving on to the next level and toggling audio. Energy recovery keeps a
 * countdown in the shared data that Update ticks down, and FnSaveLevelCache folds that countdown
 * into the saved timestamp so recovery resumes correctly after a restart.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using LORSAFEN;
using LORSAFEN.Extension;

namespace QFramework.Example
{
	public class PolyphoneMainUI : UIPanel
	{
		PolyphoneLogicData mPolyData;
		
		public const string NAME = "PolyphoneMainUI";

		[SerializeField]
		public RectTransform Rt_Y1;
		[SerializeField]
		public RectTransform Rt_Y2;
		[SerializeField]
		public RectTransform Rt_Y3;
		[SerializeField]
		public RectTransform Rt_Y4;
		[SerializeField]
		public RectTransform Rt_YunLeftPos;
		[SerializeField]
		public RectTransform Rt_YunRightPos;
		[SerializeField]
		public PolyphoneEnterItem PolyphoneEnterItem;
		[SerializeField]
		public PolyphoneLoginItem PolyphoneLoginItem;

		protected override void ProcessMsg(int eventId, QMsg msg)
		{
			// Only ChangePanel, GameResult, GameStart, ActiveBannerAd and UmengStatus read this
			// cast. The other cases act on the event id alone, as with the bare SendEvent used for
			// GameToSelectPanel.
			var dealMsg = msg as PoQMsg;
			
			switch ((QMsgPoID)eventId)
			{
				case QMsgPoID.ChangePanel:
				{
					// Each item is shown only if it is the requested type. A winType matching
					// neither, such as the typeof(object) sent by FnLunchGameHandle, hides both
					// and leaves the banner as it is.
					PolyphoneLoginItem.FnDoActive(dealMsg.winType == typeof( PolyphoneLoginItem));
					PolyphoneEnterItem.FnDoActive(dealMsg.winType == typeof( PolyphoneEnterItem));

					if (dealMsg.winType == typeof(PolyphoneLoginItem) || dealMsg.winType == typeof(PolyphoneEnterItem))
					{
						FnActiveBannerAd(true);
					}
					break;
				}
				case QMsgPoID.GameToSelectPanel:
				{
					// With the selection cleared, a later GameNextLevel logs an error instead of
					// advancing.
					mPolyData.SelectedLevelCache = null;
					PolyphoneLoginItem.SetActive(false);
					PolyphoneEnterItem.FnShow();
					FnShowGameBox(true);
					UIManager.Instance.CloseUI<PolyphoneGameUI>();
					UIManager.Instance.CloseUI<PolyphoneGuideGameUI>();
					FnActiveBannerAd(true);
					break;
				}
				case QMsgPoID.GameResult:
				{
					// Only a better result is stored. With a saved score of 2 and no crown, a
					// result of 1 with a crown sets the crown, keeps the score at 2, and triggers
					// a recount and a save. A result no better than what is stored changes and
					// saves nothing.
					bool mIsOpenRet = false;
                    if (dealMsg.HasCrown && !mPolyData.SelectedLevelCache.HasCrown)
                    {
	                    mIsOpenRet = true;
	                    mPolyData.SelectedLevelCache.HasCrown = true;
                    }
                    if (dealMsg.Score > mPolyData.SelectedLevelCache.Score)
                    {
	                    mPolyData.SelectedLevelCache.Score = dealMsg.Score;
	                    mIsOpenRet = true;
                    }

                    if (mIsOpenRet)
                    {
	                    FefreshScore();
	                    FnSaveLevelCache();
                    }
                    break;
				}
				case QMsgPoID.GameNextLevel:
				{
					if (mPolyData.SelectedLevelCache == null)
					{
						MyDebug.LogError("当前不在关卡下，无法选择下一关！");
						return;
					}
					
					// NextLevelCache is the forward link built in FnCreatLevelCache. It is null
					// only on the last level, which sends the player back to the selection panel.
					var nextLevel = mPolyData.SelectedLevelCache.NextLevelCache;
					if (nextLevel != null)
					{
						FnLunchGameHandle(nextLevel);
					}
					else
					{
						SendEvent<QMsgPoID>(QMsgPoID.GameToSelectPanel);
						UIMgr.GetPanel<UITips>().FnPopupTips("已通过所有关卡");
					}
					break;
				}
				case QMsgPoID.GameRestart:
				{
					// Replays the level last set by FnLunchGameHandle, which goes through the same
					// energy check.
					FnLunchGameHandle(mPolyData.SelectedLevelCache);
					break;
				}
				case QMsgPoID.GameStart:
				{
					FnLunchGameHandle(dealMsg.levelChe);
					break;
				}
				case QMsgPoID.PhysicalRecoveryByAdd:
				{
					FnPhysiscalRecoveryByLookAd();
					break;
				}
				case QMsgPoID.SetMusicSwitch:
				{
					// The stored flag means muted, so the audio manager receives its inverse. The
					// new setting is saved at once.
					mPolyData.AuCache.IsMusicMuteOn = !mPolyData.AuCache.IsMusicMuteOn;
					GameLogic.Instance.Cls_AudioManager.FnSetBgOnOff(!mPolyData.AuCache.IsMusicMuteOn);
					FnSaveLevelCache();
					break;
				}
				case QMsgPoID.SetAudioSwitch:
				{
					mPolyData.AuCache.IsAudioMuteOn = !mPolyData.AuCache.IsAudioMuteOn;
					GameLogic.Instance.Cls_AudioManager.FnSetEffectOnOff(!mPolyData.AuCache.IsAudioMuteOn);
					FnSaveLevelCache();
					break;
				}
				case QMsgPoID.ActiveBannerAd:
				{
					FnActiveBannerAd(dealMsg.IsActvieBannerAd);
					break;
				}
				case QMsgPoID.UmengStatus:
					FnSetUMPlayerStatus(dealMsg.UmengSt);
					break;		
				default:
				{
					break;
				}
			}
		}

		protected override void OnInit(IUIData uiData)
		{
			mPolyData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
			
			mData = uiData as PolyphoneMainUIData ?? new PolyphoneMainUIData();
			
			// Order matters here: FnCreatLevelCache fills mPolyData's level list, and FefreshScore
			// totals that list next.
			FnCreatLevelCache();
			
			FefreshScore();
			
			RegisterEventRange(QMsgPoID.Start, QMsgPoID.End);
			
			GameLogic.Instance.Cls_AudioManager.FnPlayBg("Audio_BgMain");
			
			// A PoQMsg built from a string carries the UmengStatus id, which ProcessMsg hands to
			// FnSetUMPlayerStatus, so this status is recorded at most once.
			SendMsg(new PoQMsg("StartGame"));
			
			FnShowGameBox(true);

			FnActiveBannerAd(true);
		}

		/// <summary>
		/// Registers only the ids strictly between the bounds: with Start at 0 and End at 5, ids 1
		/// to 4 are registered. Both values go through ToUInt16, so they must fit an unsigned
		/// 16-bit range.
		/// </summary>
		private void RegisterEventRange<T>(T startEventId, T endEventId) where T : IConvertible
		{
			var startIndex = startEventId.ToUInt16(null);
			var endIndex = endEventId.ToUInt16(null);

			for (int i = startIndex + 1; i < endIndex; i++)
			{
				RegisterEvent<int>(i);
			}
		}

		#region PhyRecovery

		private void Update()
		{
			// Counts down in unscaled time, so recovery continues while Time.timeScale is 0. A
			// timer at 0 means no recovery is pending.
			if (mPolyData.physicalRecoverTimer > 0)
			{
				mPolyData.physicalRecoverTimer -= Time.unscaledDeltaTime;
				if (mPolyData.physicalRecoverTimer <= 0)
				{
					FnPhysiscalRecoveryTimeOut();
				}
			}

			FnCloudAnim();
		}

		private void FnCloudAnim()
		{
			// Each cloud moves left at 50 units per scaled second. One that passes the left marker
			// jumps to the right marker's x and keeps its height.
			Rt_Y1.anchoredPosition -= new Vector2(Time.deltaTime * 50f, 0);
			Rt_Y2.anchoredPosition -= new Vector2(Time.deltaTime * 50f, 0);
			Rt_Y3.anchoredPosition -= new Vector2(Time.deltaTime * 50f, 0);
			Rt_Y4.anchoredPosition -= new Vector2(Time.deltaTime * 50f, 0);

			if (Rt_Y1.anchoredPosition.x < Rt_YunLeftPos.anchoredPosition.x)
				Rt_Y1.anchoredPosition = new Vector2(Rt_YunRightPos.anchoredPosition.x, Rt_Y1.anchoredPosition.y);
			if (Rt_Y2.anchoredPosition.x < Rt_YunLeftPos.anchoredPosition.x)
				Rt_Y2.anchoredPosition = new Vector2(Rt_YunRightPos.anchoredPosition.x, Rt_Y2.anchoredPosition.y);
			if (Rt_Y3.anchoredPosition.x < Rt_YunLeftPos.anchoredPosition.x)
				Rt_Y3.anchoredPosition = new Vector2(Rt_YunRightPos.anchoredPosition.x, Rt_Y3.anchoredPosition.y);
			if (Rt_Y4.anchoredPosition.x < Rt_YunLeftPos.anchoredPosition.x)
				Rt_Y4.anchoredPosition = new Vector2(Rt_YunRightPos.anchoredPosition.x, Rt_Y4.anchoredPosition.y);
		}
		
		void FefreshScore()
		{
			// Totals are rebuilt from scratch each time. For example, scores 3, 2 and 0 with a
			// crown on the first level only give totalScore 5 and totalCrown 1.
			mPolyData.totalScore = 0;
			mPolyData.totalCrown = 0;
			mPolyData.PoLCacheList.ForEach(item =>
			{
				mPolyData.totalScore +=  item.Score;
				mPolyData.totalCrown +=  item.HasCrown ? 1 : 0;
			});
		}


		private void OnApplicationPause(bool pause)
		{
			if (!pause)
			{
				// Credits energy for the time spent paused, then saves so the clock is restamped.
				FnPhysicalRecoveryByAwake();

				FnSaveLevelCache();
			}
			else
			{
				// Saved on the way out too, so the resume counts from the points already credited.
				FnSaveLevelCache();
			}
		}

		#endregion

		#region CreatLevelCache

		/// <summary>
		/// 创建和更新关卡缓存
		/// </summary>
		private void FnCreatLevelCache()
		{
			int configLevelCount = this.FnGetDataControl<GlobalDataControl>().GetValueById(1015).TryToIntOrZero();
			
			// First-run defaults are default audio settings, full energy and a zero timestamp. The
			// zero stamp is never used, because recovery is skipped while energy is full.
			var Auc = new AudioCache();
			int residualPhysical = mPolyData.MaxPhysicalConfig;
			int calcTimeStamp = 0;
			
			var levelConfigCount = this.FnGetDataControl<FBPolyhoneLevelDataControl>().FnGetLevelCountConfig();
			// The level count is the smaller of the level config's count and the global value read
			// just above.
			levelConfigCount = Mathf.Min(levelConfigCount, configLevelCount);

			var levelCacheList = new List<PolyphoneLevelCache>();
			// Builds levels 1 to N as a doubly linked chain. The first level has no previous link,
			// which keeps it always unlocked.
			for (int i = 0; i < levelConfigCount; i++)
			{
				var plvc = new PolyphoneLevelCache(i + 1, 0);
				if (i == 0)
				{
					plvc.LastLevelCache = null;
				}
				else
				{
					plvc.LastLevelCache = levelCacheList[i - 1];
					levelCacheList[i - 1].NextLevelCache = plvc;
				}

				levelCacheList.Add(plvc);
			}

			if (PlayerPrefs.HasKey("POLYPHONE_LEVELDATA1"))
			{
				// The saved JSON is the same PolyphoneLogicData that FnSaveLevelCache writes.
				var tempPoLData = JsonConvert.DeserializeObject<PolyphoneLogicData>(PlayerPrefs.GetString("POLYPHONE_LEVELDATA1"));
				
				Auc = tempPoLData.audioCache;
				residualPhysical = tempPoLData.residualPhysical;
				calcTimeStamp = tempPoLData.calcTimeStamp;

				// Saved results are merged by level number. Saved levels 1-30 against a count of
				// 24 keep only levels 1-24, and a level with no saved entry keeps score 0 and no
				// crown.
				tempPoLData.PoLCacheList.ForEach(item =>
				{
					var cacheLevel = levelCacheList.Find(x => x.Level == item.Level);
					if (cacheLevel != null)
					{
						cacheLevel.Score = item.Score;
						cacheLevel.HasCrown = item.HasCrown;
					}
				});
			}
			

			mPolyData.PoLCacheList = levelCacheList;

			mPolyData.audioCache = Auc;
			GameLogic.Instance.Cls_AudioManager.FnSetBgOnOff(!Auc.IsMusicMuteOn);
			GameLogic.Instance.Cls_AudioManager.FnSetEffectOnOff(!Auc.IsAudioMuteOn);

			mPolyData.residualPhysical = residualPhysical;
			mPolyData.calcTimeStamp = calcTimeStamp;
			
			FnPhysicalRecoveryByAwake();
		}

		/// <summary>
		/// 游戏启动时，计算体力回复
		/// </summary>
		private void FnPhysicalRecoveryByAwake()
		{
			// Reset first, so that full energy leaves no countdown running.
			mPolyData.physicalRecoverTimer = 0;
			
			if (mPolyData.residualPhysical < mPolyData.MaxPhysicalConfig)
			{
				var now = TimeUtil.GetTimeStamp(true);
				var span = now - mPolyData.calcTimeStamp;
				var coveryTimeConfig = mPolyData.RecoveryPhysicalTimeConfig;
				// With a 300-second period and 750 seconds elapsed, cycles is 2 by integer
				// division. The timer becomes 300 - 150 = 150 seconds until the next point.
				var cycles = span / coveryTimeConfig;

				mPolyData.residualPhysical = Mathf.Min(mPolyData.MaxPhysicalConfig, mPolyData.residualPhysical + cycles);
				if (mPolyData.residualPhysical < mPolyData.MaxPhysicalConfig)
				{
					// The timer holds the time still to wait for the next point, as Update counts it down.
					mPolyData.physicalRecoverTimer = coveryTimeConfig - span % coveryTimeConfig;
				}
			}
		}

		/// <summary>
		/// 回复体力时间到
		/// </summary>
		void FnPhysiscalRecoveryTimeOut()
		{
			int maxPhysicalConfig = mPolyData.MaxPhysicalConfig;

			// Adds one point. If energy is still below max a full period is queued, otherwise the
			// countdown stops.
			mPolyData.residualPhysical = Mathf.Min(maxPhysicalConfig, mPolyData.residualPhysical + 1);
			mPolyData.physicalRecoverTimer = 0;
			if (mPolyData.residualPhysical < maxPhysicalConfig)
			{
				mPolyData.physicalRecoverTimer = mPolyData.RecoveryPhysicalTimeConfig;
			}
		}

		/// <summary>
		/// 看广告，回复体力
		/// </summary>
		private void FnPhysiscalRecoveryByLookAd()
		{
			var maxPhysical = mPolyData.MaxPhysicalConfig;
			// Adds the ad reward, capped at max. Below max, the running countdown is kept as it
			// is.
			mPolyData.residualPhysical = Mathf.Min(maxPhysical, mPolyData.residualPhysical + mPolyData.RecoveryPhysicalByAd);

			// 充满体力停止计时
			if (mPolyData.residualPhysical == maxPhysical)
			{
				mPolyData.physicalRecoverTimer = 0;
			}
		}
		#endregion

		/// <summary>
		/// 启动游戏
		/// </summary>
		/// <param name="levelCache"></param>
		private void FnLunchGameHandle(LevelCache levelCache)
		{
			// A launch needs at least ResumePhysicalConfig energy. Otherwise only the energy panel
			// opens and the selection stays unchanged.
			int resumePhysicalConfig = mPolyData.ResumePhysicalConfig;

			if (mPolyData.residualPhysical >= resumePhysicalConfig)
			{
				FnShowGameBox(false);
				UIManager.Instance.CloseUI<PolyphoneGuideGameUI>();
				UIManager.Instance.CloseUI<PolyphoneGameUI>();

				// Level 1 with no score yet opens the guide UI instead of the game UI. That path
				// does not start the recovery countdown.
				if (levelCache.Level == 1 && levelCache.Score <= 0)
				{
					UIManager.Instance.OpenUI<PolyphoneGuideGameUI>(UILevel.Common);
				}
				else
				{
					// Starts a full period only when energy is below max and no countdown is
					// running, so an active countdown is never reset.
					if (mPolyData.residualPhysical < mPolyData.MaxPhysicalConfig && mPolyData.physicalRecoverTimer <= 0)
					{
						mPolyData.physicalRecoverTimer = mPolyData.RecoveryPhysicalTimeConfig;
					}

					UIManager.Instance.OpenUI<PolyphoneGameUI>(UILevel.Common, new PolyphoneGameUIData()
					{
						CurLevelCache = levelCache
					});

				}
				
				FnActiveBannerAd(false);

				// Levels 1 and 2 send a one-time status through the UmengStatus path.
				if (levelCache.Level == 1)
				{
					SendMsg(new PoQMsg("InTheFirstPass"));
				}
				else if (levelCache.Level == 2)
				{
					SendMsg(new PoQMsg("InTheSecondPass"));
				}
				
				// GameResult, GameRestart and GameNextLevel all act on this selection.
				mPolyData.SelectedLevelCache = levelCache;

				// A ChangePanel message with winType object matches neither sub-panel, so both
				// slide away.
				SendMsg(new PoQMsg(typeof(object)));
			}
			else
			{
				UIManager.Instance.OpenUI<PolyphonePhysicalUI>(UILevel.Forward);
			}
		}

		protected T FnGetDataControl<T>() where T : DataControlBase
		{
			return GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<T>();
		}

		/// <summary>
		/// 保存关卡缓存
		/// </summary>
		private void FnSaveLevelCache()
		{
			// Backdates the stamp by the part of the current period already elapsed, so the next
			// FnPhysicalRecoveryByAwake rebuilds the same countdown. With a 300-second period and
			// 120 seconds left, the stamp is now minus 180. Reloaded at once, a span of 180 gives
			// 0 cycles and a timer of 120.
			mPolyData.calcTimeStamp = TimeUtil.GetTimeStamp(true);

			if (mPolyData.physicalRecoverTimer > 0)
			{
				mPolyData.calcTimeStamp -= (int)(mPolyData.RecoveryPhysicalTimeConfig - mPolyData.physicalRecoverTimer);
			}

			PlayerPrefs.SetString("POLYPHONE_LEVELDATA1", mPolyData.ToJson());
		}
		

		void FnShowGameBox(bool isShow)
		{
			// Every game box call does nothing unless Is_ShowGameBox is set.
			if (mPolyData.Is_ShowGameBox)
			{
				if (isShow)
				{
					UIMgr.OpenPanel("UIGameBox", UILevel.Forward);
				}
				else
				{
					UIMgr.HidePanel("UIGameBox");
				}
			}
		}

		/// <summary>
		/// 设置游戏状态
		/// </summary>
		/// <param name="status"></param>
		void FnSetUMPlayerStatus(string status)
		{
			// A PlayerPrefs key per status marks it as sent, so each status is sent at most once
			// per saved prefs. The stored value itself is not read.
			var saveKey = "PolyUm_" + status;
			if (PlayerPrefs.HasKey(saveKey))
			{
				return;
			}
			
			Umeng.Analytics.Event(status);
			MyDebug.Log("发送友盟数据 = " + status);
			PlayerPrefs.SetString(saveKey, "");
		}

		void FnActiveBannerAd(bool active)
		{
			int ad = mPolyData.Int_AdPlatform;
			// An Int_AdPlatform of 0 makes every banner call do nothing.
			if (ad == 0)
				return;
			
			if (active)
			{
				GameLogic.Instance.Cls_Advertising.OnCallExpressBannerAd();
			}
			else
			{
				GameLogic.Instance.Cls_Advertising.DisposeExpressBannerAd();
			}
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

		private PolyphoneMainUIData mPrivateData = null;

		public PolyphoneMainUIData mData
		{
			get
			{
				// Creates default data on first read, including after ClearUIComponents has set it
				// to null.
				return mPrivateData ?? (mPrivateData = new PolyphoneMainUIData());
			}
			set
			{
				// Keeps the base class's mUIData in step with this typed copy.
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Rt_Y1 = null;
			Rt_Y2 = null;
			Rt_Y3 = null;
			Rt_Y4 = null;
			Rt_YunLeftPos = null;
			Rt_YunRightPos = null;
			PolyphoneEnterItem = null;
			PolyphoneLoginItem = null;

			mData = null;
		}
	}
}
