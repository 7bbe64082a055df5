/*
 * Runs one level of a drag-and-release shooting game. Drag messages become a pull preview or a
 * shot, and each shot uses up one try. Each result message either ends the level with a score,
 * offers a resurrect when tries run out, or hands control back to the player. Speeds, drag limits,
 * tries per level, resurrect limits and score thresholds come from global config entries, while
 * hint and detail texts are loaded one line per level. OnInit must run before messages arrive,
 * since ProcessMsg relies on the fields it fills.
 */
using QFramework;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

namespace QFramework.Example
{
    public class PolyphoneGameUIData : UIPanelData
    {
        public LevelCache CurLevelCache;

    }
    // Generate Id:3ef8be40-cef6-40f7-bc67-b362c80acf97
    public class PolyphoneGameUI : UIPanel
    {
        public const string NAME = "PolyphoneGameUI";

        [SerializeField]
        public PolyObjItem PolyObjItem;
        [SerializeField]
        public PolyPlayerOperationItem PolyPlayerOperationItem;
        [SerializeField]
        public Image Img_Setting;
        [SerializeField]
        public Image Btn_Notice;

        private PolyphoneGameUIData mPrivateData = null;

        /// <summary>
        /// Shots left: one less per released shot, mResurrectPowerNum more per resurrect.
        /// </summary>
        private int mResidueTimes;
        private float mMinVelocity;
        private float mMaxVelocity;
        private float mMinValidDragDis;
        private float mMaxValidDragDis;

        private List<string> mHintTextList;
        private List<string> mDetailTextList;
        private bool mIsAdForDetailSuccess;

        // 复活相关
        int mResurrectCount;
        /// <summary>
        /// Resurrects left and tries each one grants, both read from one config entry.
        /// </summary>
        int mResurrectPowerNum;

        protected override void ProcessMsg(int eventId, QMsg msg)
        {
            PolyGameQMsg pmsg = msg as PolyGameQMsg;
            QMsgPolyGameID index = (QMsgPolyGameID)eventId;
            switch (index)
            {
                case QMsgPolyGameID.PlayerDrag:
                    Vector2 dir = pmsg.DragScreenDis;
                    float distance = dir.magnitude;
                    // Drag length is capped at the max, and drags shorter than the min count as
                    // zero; the proportion maps min..max onto 0..1 and the speed onto
                    // mMinVelocity..mMaxVelocity. E.g. with min 50, max 250 and speeds 2..10, a
                    // 150-unit drag gives (150 − 50) / 200 = 0.5 and a speed of 8 × 0.5 + 2 = 6. A
                    // 30-unit drag gives distance 0, a proportion clamped from −0.25 to 0 and a
                    // zero velocity.
                    distance = Mathf.Min(distance, mMaxValidDragDis);
                    distance = distance < mMinValidDragDis ? 0 : distance;
                    dir = dir.normalized * distance;
                    float distanceProportion = (distance - mMinValidDragDis) / (mMaxValidDragDis - mMinValidDragDis);
                    distanceProportion = Mathf.Max(0, distanceProportion);
                    var velocity = dir.normalized * ((mMaxVelocity - mMinVelocity) * distanceProportion + mMinVelocity);
                    if (pmsg.IsDraging)
                    {
                        PolyObjItem.FnDispPull(distanceProportion, velocity);
                    }
                    else
                    {
                        // On release, a real drag spends one try and shoots opposite to the drag,
                        // and input stays off until PlayerOpResult; a drag below the minimum only
                        // resets the pull preview.
                        if (dir != Vector2.zero)
                        {
                            mResidueTimes -= 1;
                            PolyObjItem.FnDoShoot(-velocity);
                            PolyPlayerOperationItem.Txt_ResidueTime.text = mResidueTimes.ToString();
                            PolyPlayerOperationItem.FnSetOpEnable(false);
                        }
                        else
                        {
                            PolyObjItem.FnDispPull(0, velocity);
                        }
                    }
                    break;
                case QMsgPolyGameID.PlayerOpResult:
                    
                    if (pmsg.IsEatAllSamePoly)
                    {
                        // The win is tested before the try count, so clearing on the last try
                        // still scores.
                        PolyPlayerOperationItem.GameSt = PolyGameStatus.End;
                        StartCoroutine(FnSuccess());
                    }
                    else if(mResidueTimes <= 0)
                    {
                        // With no tries left, the resurrect panel is offered while resurrects
                        // remain, with FnGameFailEnd as its callback; otherwise the level fails at
                        // once. Either way the objects are paused.
                        if (mResurrectCount > 0)
                        {
                            UIManager.Instance.OpenUI<PolyphoneResurrectUI>(UILevel.Forward,
                            new PolyphoneResurrectUIData { CallBack = FnGameFailEnd, count = mResurrectPowerNum });
                        }
                        else
                        {
                            FnGameFailEnd();
                        }
                        
                        PolyObjItem.FnSetGamePauseStatus(true);
                        PolyPlayerOperationItem.FnSetOpEnable(true);
                    }
                    else
                    {
                        PolyPlayerOperationItem.FnSetOpEnable(true);
                        PolyPlayerOperationItem.GameSt = PolyGameStatus.Play;
                    }
                    break;
                case QMsgPolyGameID.AdForResurrect:
                    // A resurrect adds mResurrectPowerNum tries, uses up one resurrect and resumes
                    // play.
                    mResidueTimes += mResurrectPowerNum;
                    mResurrectCount -= 1;
                    PolyPlayerOperationItem.Txt_ResidueTime.text = mResidueTimes.ToString();
                    PolyPlayerOperationItem.GameSt = PolyGameStatus.Play;
                    PolyObjItem.FnSetGamePauseStatus(false);
                    break;
                case QMsgPolyGameID.PauseToplay:
                    PolyObjItem.FnSetGamePauseStatus(pmsg.IsPause);
                    PolyPlayerOperationItem.GameSt = pmsg.IsPause ? PolyGameStatus.Stop : PolyGameStatus.Play;
                    break;
                case QMsgPolyGameID.AdForDetailSuccess:
                    mIsAdForDetailSuccess = true;
                    break;
            }
        }

        protected override void OnInit(IUIData uiData)
		{
			mData = uiData as PolyphoneGameUIData ?? new PolyphoneGameUIData();
            // With multi-touch off, only one touch reaches the drag input.
            Input.multiTouchEnabled = false;

            PolyObjItem.FnInit(mData.CurLevelCache.Level);
            
            mMinVelocity = FnGetDataControl<GlobalDataControl>().GetValueById(1005).TryToFloatOrZero();
            mMaxVelocity = FnGetDataControl<GlobalDataControl>().GetValueById(1006).TryToFloatOrZero();
            mMinValidDragDis = FnGetDataControl<GlobalDataControl>().GetValueById(1009).TryToFloatOrZero();
            mMaxValidDragDis = FnGetDataControl<GlobalDataControl>().GetValueById(1010).TryToFloatOrZero();

            // The entry has the form 'count_tries', e.g. '1_3' allows one resurrect adding 3
            // tries; fewer than two parts throws, while non-numbers become 0.
            var resurrects = FnGetDataControl<GlobalDataControl>().GetValueById(1021).Split('_');
            mResurrectCount = resurrects[0].TryToIntOrZero();
            mResurrectPowerNum = resurrects[1].TryToIntOrZero();

            mResidueTimes = FnGetPlayTime(mData.CurLevelCache.Level);
            // Subscribes to event ids 3013 through 3017; the upper bound is exclusive, so five ids
            // in all.
            for (int eventId = 3013; eventId < 3018; eventId++)
            {
                RegisterEvent<int>(eventId);
            }

            PolyPlayerOperationItem.Txt_ResidueTime.text = mResidueTimes.ToString();
            PolyPlayerOperationItem.LevelId = mData.CurLevelCache.Level;
            Img_Setting.AddOnClick(go =>
            {
                // Stop and detail panels are not offered once the end panel is open.
                if (UIManager.Instance.GetUI<PolyphoneEndUI>() == null)
                {
                    UIManager.Instance.OpenUI<PolyphoneStopUI>(UILevel.Forward, null);
                }
            });


            Btn_Notice.AddOnClick(go =>
            {
                if (UIManager.Instance.GetUI<PolyphoneEndUI>() == null)
                {
                    SendMsg(new PoQMsg(true));
                    // After AdForDetailSuccess has arrived, the detail panel opens directly;
                    // before that, the get panel opens with the same texts. Levels are 1-based, so
                    // level n reads line n − 1.
                    if (mIsAdForDetailSuccess)
                    {
                        var detailData = new PolyphoneDetailUIData { DetailAnswer = mDetailTextList[mData.CurLevelCache.Level - 1], Hint = mHintTextList[mData.CurLevelCache.Level - 1] };
                        UIManager.Instance.OpenUI<PolyphoneDetailUI>(UILevel.Forward, detailData);
                    }
                    else
                    {
                        var detailGetData = new PolyphoneDetailGetUIData { DetailAnswer = mDetailTextList[mData.CurLevelCache.Level - 1], Hint = mHintTextList[mData.CurLevelCache.Level - 1] };
                        UIManager.Instance.OpenUI<PolyphoneDetailGetUI>(UILevel.Forward, detailGetData);
                        
                    }
                }
            });


            // Carriage returns are stripped before splitting on newlines, so files with either
            // line ending give one clean entry per line.
            mHintTextList = MyTools.LoadTxtInResourcesToString("Hint").Replace("\r", "").Split('\n').ToList();
            mDetailTextList = MyTools.LoadTxtInResourcesToString("Detaile").Replace("\r", "").Split('\n').ToList();
        }

        private void FnGameFailEnd()
        {
            var logicData = LORSAFEN.Singleton<LogicDataMgr>.Instance.GetLogicData<PolyphoneLogicData>();
            // A failed level subtracts ResumePhysicalConfig from residualPhysical.
            logicData.residualPhysical -= logicData.ResumePhysicalConfig;

            PolyPlayerOperationItem.GameSt = PolyGameStatus.End;
            // Score 0 marks a failure; the level's hint line goes along, and the end card shows
            // its part after the first '|'.
            var uiDt = new PolyphoneEndUIData { Score = 0, HasCrwon = false, HasNextLevel = false, Hint = mHintTextList[mData.CurLevelCache.Level - 1] };
            UIManager.Instance.OpenUI<PolyphoneEndUI>(UILevel.Forward, uiDt); 
        }
    
        private int FnGetPlayTime(int levelId)
        {
            // The format is 'begin_end_tries|...', and the first range containing the level wins,
            // both ends inclusive. E.g. '1_10_5|11_20_4' gives level 12 four tries; a level
            // outside every range logs an error and gets 5.
            var condition = FnGetDataControl<GlobalDataControl>().GetValueById(1016).Split('|');
            foreach (var item in condition)
            {
                var range = item.Split('_');
                int beginId = range[0].TryToIntOrZero();
                int endId = range[1].TryToIntOrZero();
                if (levelId >= beginId && levelId <= endId)
                {
                    return range[2].TryToIntOrZero();
                }
            }
            MyDebug.LogError.Invoke("当前关卡找不到配置，默认使用5点体力，章节 =  关卡 = " + levelId);
            return 5;
        }

        private IEnumerator FnSuccess()
        {
            // Score and crown are sent in a message at once; the end panel opens only after the
            // configured delay in scaled seconds, with the objects paused first.
            int startCount = FnGetScore(mResidueTimes);
            var hasCrown = FnGetCrown(startCount);
            SendMsg(new PoQMsg(startCount, hasCrown));

            var delayTime = FnGetDataControl<GlobalDataControl>().GetValueById(1014).TryToFloatOrZero();
            yield return new WaitForSeconds(delayTime);

            PolyObjItem.FnSetGamePauseStatus(true);

            var uiData = new PolyphoneEndUIData { Score = startCount, HasCrwon = hasCrown, HasNextLevel = mData.CurLevelCache.NextLevelCache != null, Hint = "" };
            UIManager.Instance.OpenUI<PolyphoneEndUI>(UILevel.Forward, uiData);
        }

        private int FnGetScore(int times)
        {
            // Config 'a|b' gives 3 for at least a tries left, 2 for at least b, else 1; e.g. '3|1'
            // scores 4 left as 3, 1 left as 2 and 0 left as 1. int.Parse throws if a part is not
            // an integer.
            var scores = FnGetDataControl<GlobalDataControl>().GetValueById(1017).Split('|');
            if (times >= int.Parse(scores[0])){ return 3; };
            if (times >= int.Parse(scores[1])) { return 2; };
            return 1;
        }

        private bool FnGetCrown(int startCount)
        {
            // A crown needs a score of 3 and a positive mCrownCountTimer on the operation item.
            return startCount >= 3 && PolyPlayerOperationItem.mCrownCountTimer > 0;
        }

        protected T FnGetDataControl<T>() where T : DataControlBase
        {   
            return GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<T>();
        }
   


        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            // Panels opened from this one close with it, so none outlives the level.
            UIManager.Instance.CloseUI<PolyphoneStopUI>();
            UIManager.Instance.CloseUI<PolyphoneEndUI>();
            UIManager.Instance.CloseUI<PolyphoneDetailGetUI>();
            UIManager.Instance.CloseUI<PolyphoneDetailUI>();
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
		
		public PolyphoneGameUIData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new PolyphoneGameUIData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			PolyObjItem = null;
            PolyPlayerOperationItem = null;
            Img_Setting = null;
            Btn_Notice = null;

            mData = null;
		}
	}

    /// <summary>
    /// 更新拖拽方向
    /// </summary>
    public class PolyGameQMsg : QMsg
    {
        /// <summary>
        /// Each constructor picks the event id and fills only the fields its case reads; the other
        /// fields keep default values.
        /// </summary>
        public bool IsDraging;
        public Vector2 DragScreenDis;
        public PolyGameQMsg(bool isDraging, Vector2 screenDis)
			: base((int)QMsgPolyGameID.PlayerDrag)
        {
            IsDraging = isDraging;
            DragScreenDis = screenDis;
        }

        public bool IsEatAllSamePoly;
        public PolyGameQMsg(bool isEatAll)
            : base((int)QMsgPolyGameID.PlayerOpResult)
        {
            IsEatAllSamePoly = isEatAll;
        }

        public bool IsPause;
        public PolyGameQMsg(bool pause, int doNothing)
            : base((int)QMsgPolyGameID.PauseToplay)
        {
            IsPause = pause;
        }
    }
}
