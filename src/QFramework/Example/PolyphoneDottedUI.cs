/*
 * Traces a demonstration path as a row of dots. OnOpen launches a physics probe from
 * DemonstrateObject's position along Dir at speed 8, with time running 80 times faster.
 * FixedUpdate records the probe's position at a fixed interval. Once there is one position per
 * dot, the dots move there, time returns to normal and the dot root is shown. OnInit must run
 * first, since it builds PointList and RigiPoint, which the other methods use; each open restarts
 * sampling with a fresh position list.
 */
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

namespace QFramework.Example
{
	// Generate Id:c1491943-e004-4490-986f-1459db6f31ce
	public class PolyphoneDottedUI : UIPanel
	{
		public const string NAME = "PolyphoneDottedUI";

		[SerializeField]
		public RectTransform Rt_Root;
		[SerializeField]
		public Rigidbody2D Rigi_Point;
		[SerializeField]
		public CircleCollider2D CircleTrigger;
		[SerializeField]
		public RectTransform Rt_PointRoot;
		[SerializeField]
		public Image Img_Point;

		private PolyphoneDottedUIData mPrivateData = null;
        private Point RigiPoint;

        private float mOnePointTime; //产生一个点的时间
        private float mOPTimer;//产生一个点的计时器

        protected override void ProcessMsg(int eventId, QMsg msg)
        {

        }

        protected override void OnInit(IUIData uiData)
		{
            // The probe takes DemonstrateObject's drag, so its simulated path slows as that
            // object's would.
            mData = uiData as PolyphoneDottedUIData ?? new PolyphoneDottedUIData();
            RigiPoint = new Point(Rigi_Point);
            RigiPoint.Rigid.drag = mData.DemonstrateObject.drag;

            // Img_Point counts as the first dot, which is why the clone loop starts at 1; every
            // dot waits off screen at x = 10000 until FixedUpdate places it.
            PointList = new List<GameObject>();
            PointList.Add(Img_Point.gameObject);
            Img_Point.transform.position = new Vector3(10000, 0, 0);

            mPointCount = GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<GlobalDataControl>().
                GetValueById(1023).TryToIntOrZero();

            for (int i = 1; i < mPointCount; i++)
            {
                PointList.Add(GameObject.Instantiate(Img_Point.gameObject, new Vector3(10000, 0, 0), Quaternion.identity, Img_Point.transform.parent));
            }

            CircleTrigger.gameObject.AddComponent<PolyCueballCollisionCheck>().OnTriggerEnterCallback = OnTriggerEnterCallback;
		}

        private void OnTriggerEnterCallback(Collider2D obj)
        {
            // Only the SameBall and DiffBall layers stop the probe; once its velocity is zeroed,
            // samples taken after contact gather near the contact point.
            if (obj.gameObject.layer == LayerMask.NameToLayer("SameBall") || obj.gameObject.layer == LayerMask.NameToLayer("DiffBall"))
            {
                RigiPoint.Rigid.velocity = Vector2.zero;
            }
        }

        protected override void OnOpen(IUIData uiData)
        {
            mData = uiData as PolyphoneDottedUIData ?? new PolyphoneDottedUIData();

            var velocity = mData.Dir.normalized * 8;
            RigiPoint.Rigid.velocity = velocity;

            // Interval between samples is mTotalTime times the config proportion, divided by speed
            // and by dot count; e.g. proportion 16, speed 8 and 40 dots give 0.1 × 16 / 8 / 40 =
            // 0.005 s of scaled time per dot.
            float porpotion = GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<GlobalDataControl>().
                GetValueById(1006).TryToFloatOrZero();
            mOnePointTime = mTotalTime * porpotion / velocity.magnitude / mPointCount;

            RigiPoint.selfRect.position = mData.DemonstrateObject.transform.position;
            mPointAnchorPosList = new List<Vector3>();
            mOPTimer = 0;

            // Time runs 80 times faster while sampling, so the path is simulated quickly;
            // FixedUpdate, OnHide and OnBeforeDestroy set it back to 1.
            Time.timeScale = 80;
        }

        void Update()
        {
            // The probe flies free while the dots are sampled, then rests on DemonstrateObject.
            if (mPointAnchorPosList.Count >= PointList.Count)
            {
                RigiPoint.selfRect.position = mData.DemonstrateObject.transform.position;
            }
        }

        private int mPointCount = 40;
        private float mTotalTime = 0.1f;

        List<GameObject> PointList;
        List<Vector3> mPointAnchorPosList = new List<Vector3>();


        void FixedUpdate()
        {
            // 定点锚点
            if (mPointAnchorPosList.Count < PointList.Count)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so a sample is taken about
                // every mOnePointTime of simulated time.
                mOPTimer += Time.deltaTime;
                if (mOPTimer >= mOnePointTime)
                {
                    mPointAnchorPosList.Add(RigiPoint.selfRect.position);
                    mOPTimer = 0;
                }

                // After the last sample, dot i takes sample i in list order, normal speed resumes
                // and all dots appear together.
                if (mPointAnchorPosList.Count >= PointList.Count)
                {
                    for (int i = 0; i < PointList.Count; i++)
                    {
                        PointList[i].transform.position = mPointAnchorPosList[i];
                    }
                    Time.timeScale = 1;
                    Rt_PointRoot.SetActive(true);
                }
            }
        }

        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            Time.timeScale = 1;
        }

        protected override void OnShow()
		{

		}

		protected override void OnHide()
		{
            Time.timeScale = 1;
            Rt_PointRoot.SetActive(false);
        }

        protected override void OnClose()
		{

		}

		public PolyphoneDottedUIData mData
		{
			get
			{
				// Reads never see null because empty data is created on demand; the setter also
				// feeds the base panel's mUIData.
				return mPrivateData ?? (mPrivateData = new PolyphoneDottedUIData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
		
		protected override void ClearUIComponents()
		{
			Rt_Root = null;
            Rigi_Point = null;
            CircleTrigger = null;
            Rt_PointRoot = null;
            Img_Point = null;
			
			mData = null;
		}
    }
}
