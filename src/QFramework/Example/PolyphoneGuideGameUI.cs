/*
 * Runs a scripted tutorial for a 2D ball-shooting game. An integer step counter moves forward one
 * step at a time through FnSeptMove. Each step sets the hint text, the pointer finger and whether
 * the full-screen click mask takes taps. Drag callbacks aim the cue ball at the current red
 * target, resize an arrow and open a dotted preview, and releasing at step 2 or 5 launches the
 * ball. Collision and trigger callbacks from the cue ball advance the step and play sounds and
 * effects. Update unlocks input once all three balls stop, and steps past 8 open the end panel.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

namespace QFramework.Example
{
	public class PolyphoneGuideGameUI : UIPanel
	{
		private GameObject mArtFont;
		private GameObject mPolyBoomEffect;
		private Transform GuideTransform;
		private ResLoader Loader;
		/// <summary>
		/// Starts at 0, and the call in OnInit makes it 1. Steps 1 and 4 wait for a drag to start,
		/// steps 2 and 5 wait for a shot to land, and the other steps wait for a tap on
		/// Btn_ClickMask.
		/// </summary>
		private int GuideStep;
		/// <summary>
		/// Set when a shot is fired. Update clears it and hides Btn_Mask once every ball has
		/// stopped.
		/// </summary>
		private bool mIsBallMoving;
		/// <summary>
		/// Seconds the art font stays fully visible in FnColliderEffect before it shrinks away,
		/// read from global config entry 1011.
		/// </summary>
		private float mWenZiStateTime;
		private Transform mCueBallTrans;
		private Transform mCueBallIconTrans;
		/// <summary>
		/// At most one tween of each kind is held at a time, and FnDoCueBall kills the opposite
		/// tween before it starts a new one.
		/// </summary>
		private Tweener mCueballTweenerToNormal;
		private Tweener mCueballTweenerToSmall;
		
		public const string NAME = "PolyphoneGuideGameUI";

		[SerializeField]
		public RectTransform Tr_VirsulPull;
		[SerializeField]
		public Rigidbody2D Rigidbody_CueBall;
		[SerializeField]
		public Animator Tr_PlayerTip;
		[SerializeField]
		public Rigidbody2D Tr_Rigidbody_RedBall;
		[SerializeField]
		public Rigidbody2D Tr_Rigidbody_RedBall2;
		[SerializeField]
		public Image Tr_Content;
		[SerializeField]
		public Text Txt_Content;
		[SerializeField]
		public RectTransform Tr_ContentPos1;
		[SerializeField]
		public RectTransform Tr_ContentPos2;
		[SerializeField]
		public RectTransform Tr_ContentPos3;
		[SerializeField]
		public Text Txt_ResidueTime;
		[SerializeField]
		public Image Img_Setting;
		[SerializeField]
		public Image Btn_Notice;
		[SerializeField]
		public Image Img_DragArea;
		[SerializeField]
		public Image Btn_ClickMask;
		[SerializeField]
		public Image Btn_Mask;
		[SerializeField]
		public RectTransform Tr_Crown;
		[SerializeField]
		public Text Txt_CrownTimer;
		[SerializeField]
		public Image Tr_Finger;

		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
		{
			mData = uiData as PolyphoneGuideGameUIData ?? new PolyphoneGuideGameUIData();
			Loader = ResLoader.Allocate ();
			// Instantiated once under the panel and kept hidden until FnColliderEffect moves it
			// over the eaten ball.
			mArtFont = Instantiate (Loader.LoadSync<GameObject> ("ArtFont"), transform);
			mArtFont.GetComponent<UICharArtFontBind> ().FnShowArtFont (mGuideText);
			mArtFont.SetActive (false);
			// Kept as a template only, and a copy is instantiated on each hit.
			mPolyBoomEffect = Loader.LoadSync<GameObject> ("BOOM");

			Instantiate (Loader.LoadSync<GameObject> ("Trail"), Rigidbody_CueBall.transform);


			Rigidbody_CueBall.GetComponent<PolyCueballCollisionCheck>().OnCollisionEnterCallback = MyCollisionEnter2D;
			// Collisions come from the ball's own component, and triggers from the first such
			// component found on the ball or its children.
			Rigidbody_CueBall.GetComponentInChildren<PolyCueballCollisionCheck>().OnTriggerEnterCallback=MyTriggerEnter2D;

			var dr= Img_DragArea.gameObject.AddComponent <UIDragHandler>();
			dr.MyBeginDrag= MyBeginDrag;
			dr.MyDrag= MyDrag;
			dr.MyEndDrag= MyEndDrag;

			mCueBallTrans = Rigidbody_CueBall.transform;
			mCueBallIconTrans = Rigidbody_CueBall.transform.Find("Icon");
			Btn_ClickMask.AddOnClick(go => {
				FnSeptMove();
			});
			// Moves from step 0 to step 1, so the first hint is already showing when the panel
			// opens.
			FnSeptMove();
			mWenZiStateTime = this.FnGetDataControl<GlobalDataControl>().GetValueById(1011).TryToFloatOrZero();
			var one=this.FnGetDataControl<FBDataControl>().FnGetDataById(1);
			// Preloads the level 1 pronunciation clip together with the effect sounds, because
			// PlaySpellAudio plays it by name later.
			GameLogic.Instance.Cls_AudioManager.AnsyLoadAudio(new string[]{"Audio_CollisionBall", "Audio_CollisionBarrier", "Audio_Eat",
				one.CorrectPronunciation
			});
		}

		
		void Update() {
			if (mIsBallMoving) {
				int endCount = 0;
				// A speed under 1 unit per second (squared magnitude under 1) is snapped to zero.
				// The launch speeds in MyEndDrag start at 3, so a freshly fired ball is not caught
				// by this check.
				if (Rigidbody_CueBall.velocity.sqrMagnitude < 1) {
					Rigidbody_CueBall.velocity=Vector2.zero;
					endCount++;
				}
				if (Tr_Rigidbody_RedBall.velocity.sqrMagnitude < 1) {
					Tr_Rigidbody_RedBall.velocity=Vector2.zero;
					endCount++;
				}
				if (Tr_Rigidbody_RedBall2.velocity.sqrMagnitude < 1) {
					Tr_Rigidbody_RedBall2.velocity=Vector2.zero;
					endCount++;
				}
				// Only when all three balls are at rest are the shot lock and the mask released.
				if (endCount == 3) {
					mIsBallMoving = false;
					Btn_Mask.SetActive (false);
				}
			}
		}
		private void FnSeptMove() {
			GuideStep++;
			FnDoAfterEnterStep (GuideStep);
		}
		private void FnDoAfterEnterStep(int currentStep) {
			Debug.Log($"开始第{currentStep}引导");
			Tr_VirsulPull.SetActive (false);
			Tr_Finger.SetActive (false);
			// The click mask takes taps at steps 3, 6, 7 and 8 so that a tap advances. At the
			// other steps it lets drags through to the drag area.
			switch (currentStep) {
			case 1:
				Txt_Content.text = "按住蓝色的球，向下拉动，\n对准这个红色的球，松手发射";
				Tr_Content.SetActive (true);
				Tr_Content.transform.position = Tr_ContentPos2.position;
				Btn_ClickMask.raycastTarget = false;
				break;
			case 2:
				// At step 2 the first red ball becomes the aim target. MyBeginDrag moves from step
				// 1 to step 2 before MyDrag first runs, so GuideTransform is set before it is
				// read.
				GuideTransform = Tr_Rigidbody_RedBall.transform;
				Tr_Content.SetActive (false);
				Btn_ClickMask.raycastTarget = false;
				break;
			case 3:
				Txt_Content.text = "被弹开了，认真看看，这个“放假”\n的“假”读“jià”呀！";
				Tr_Content.SetActive (true);
				Tr_Content.transform.position = Tr_ContentPos2.position;
				Btn_ClickMask.raycastTarget = true;
				break;
			case 4:
				Txt_Content.text = "换个角度，对准另一个红色的球，\n拖动力度越大，弹的会越远！";
				Tr_Content.SetActive (true);
				Tr_Content.transform.position = Tr_ContentPos2.position;
				Btn_ClickMask.raycastTarget = false;
				break;
			case 5:
				Tr_Content.SetActive (false);
				GuideTransform = Tr_Rigidbody_RedBall2.transform;
				Btn_ClickMask.raycastTarget = false;
				break;
			case 6:
				Txt_Content.text = "嘭，红色球被吃掉了，果然“假设”\n的“假”读“jiǎ”!";
				Tr_Content.SetActive (true);
				Tr_Content.transform.position = Tr_ContentPos1.position;
				Btn_ClickMask.raycastTarget = true;
				break;
			case 7:
				Txt_Content.text = "注意，在倒计时结束前吃掉所有读音\n相同的球，并且最后评分达到三颗星\n的话，就会获得皇冠荣誉！";
				Tr_Content.SetActive (true);
				Tr_Finger.SetActive(true);
				Tr_Content.transform.position = Tr_ContentPos1.position;
				Btn_ClickMask.raycastTarget = true;
				break;
			case 8:
				Txt_Content.text = "做的不错，接下来的游戏靠你自己啦，\n记住一个字可能不止一个发音哦！";
				Tr_Content.SetActive (true);
				Tr_Content.transform.position = Tr_ContentPos1.position;
				Btn_ClickMask.raycastTarget = true;
				break;
			// Step 9 and later hide the cue ball, notify listeners and open the end panel with a
			// fixed three-star, crowned result.
			default:
				Rigidbody_CueBall.SetActive(false);
				SendMsg (new PoQMsg (PoEventDefine.Guide_DarkMask, true));
				SendMsg (new PoQMsg ("FinishFirstPass"));
				UIManager.Instance.OpenUI<PolyphoneEndUI>(UILevel.Forward, new PolyphoneEndUIData(){Score = 3,HasCrwon = true,HasNextLevel = true,Hint = ""});

				break;
			}
		}

		/// <summary>
		/// With null, both tweens are killed and the icon is reset. With true, the icon tweens back
		/// to scale 1 over 0.1 s. With false, it squashes to (0.8, 1.5) over 0.1 s. While a tween
		/// field is still set, calling again with the same argument starts nothing new.
		/// </summary>
		public void FnDoCueBall(bool? isToNormal=null){
			if (!isToNormal.HasValue) {
				//kill to small
				if (mCueballTweenerToSmall!=null) {
					mCueballTweenerToSmall.Kill();
					mCueballTweenerToSmall = null;
				}
				//kill to normal
				if (mCueballTweenerToNormal!=null) {
					mCueballTweenerToNormal.Kill();
					mCueballTweenerToNormal = null;
				}
				mCueBallIconTrans.SetLocalIdentity ();
			} else {
				if (isToNormal.Value) {
					//kill to small
					if (mCueballTweenerToSmall != null) {
						mCueballTweenerToSmall.Kill ();
						mCueballTweenerToSmall = null;
					}
					//move to normal
					if (mCueballTweenerToNormal == null) {
						mCueballTweenerToNormal = mCueBallIconTrans.DOScale (Vector3.one, 0.1f);
					}

				} else {
					//kill to normal
					if (mCueballTweenerToNormal != null) {
						mCueballTweenerToNormal.Kill ();
						mCueballTweenerToNormal = null;
					}
					//move to small
					if (mCueballTweenerToSmall == null) {
						mCueballTweenerToSmall = mCueBallIconTrans.DOScale (new Vector3 (0.8f, 1.5f, 1), 0.1f);
					}
				}
			}
		}

		/// <summary>
		/// Projects the drag onto dir and keeps at least 0.01 of it, so a drag away from the target
		/// still aims at it. E.g. a 50-pixel drag along dir gives a vector of length 50 along dir.
		/// </summary>
		private Vector2 FnForwardForce(Vector2 dragDir,Vector2 dir){
			return Mathf.Max(0.01f, Vector2.Dot(dragDir, dir.normalized)) * dir.normalized;
		}

		/// <summary>
		/// Started by name from MyTriggerEnter2D, so renaming this method stops the effect. It
		/// spawns the burst, shows the art font 0.5 s later, then shrinks it to zero over 0.2 s.
		/// </summary>
		IEnumerator FnColliderEffect(){
			Instantiate(mPolyBoomEffect, Tr_Rigidbody_RedBall2.transform.position, Quaternion.identity, Tr_Rigidbody_RedBall2.transform.parent);
			yield return new WaitForSeconds(0.5f);
			mArtFont.transform.position = Tr_Rigidbody_RedBall2.transform.position;
			mArtFont.SetActive(true);
			yield return new WaitForSeconds(mWenZiStateTime);
			mArtFont.transform.DOScale (0, 0.2f);
		}

		private void MyCollisionEnter2D(Collision2D collision){
			// Any collision other than with the first red ball, such as with a wall, plays the
			// barrier sound.
			string Audio =ReferenceEquals( collision.gameObject ,Tr_Rigidbody_RedBall.gameObject)? "Audio_CollisionBall": "Audio_CollisionBarrier"; 
			GameLogic.Instance.Cls_AudioManager.FnPlayEffect (Audio);
			// At step 2 any collision, not only with the red ball, advances to the step 3 hint.
			if (GuideStep == 2) {
				FnSeptMove ();
			}
		}

		private void MyTriggerEnter2D(Collider2D collision){
			if (GuideStep == 5) {
				// Only the second red ball counts, and only during step 5. It is hidden and the
				// step advances before the sounds and the effect play.
				if (ReferenceEquals (collision.gameObject, Tr_Rigidbody_RedBall2.gameObject)) {
					FnSeptMove ();
					Tr_Rigidbody_RedBall2.SetActive (false);
					GameLogic.Instance.Cls_AudioManager.FnPlayEffect ("Audio_Eat");
					PlaySpellAudio();
					StartCoroutine ("FnColliderEffect");
				}
			}
		}
		/// <summary>
		/// Plays the pronunciation configured for level 1, and only logs a message when none is
		/// set.
		/// </summary>
		void PlaySpellAudio(){
			var data=this.FnGetDataControl<FBDataControl>().FnGetDataById(1);
			if(data!=null){
				
				var spellAudio = data.CorrectPronunciation;
				if(!string.IsNullOrEmpty(spellAudio)){
					GameLogic.Instance.Cls_AudioManager.FnPlayEffect(spellAudio);
				}else{
					MyDebug.Log("关卡1没有配置读音，请确认！");
				}
			}
		}

		public void MyBeginDrag(UnityEngine.EventSystems.PointerEventData eventData){
			// A drag that starts at step 1 or 4 moves the step to 2 or 5, so the release in
			// MyEndDrag sees the shooting step.
			if (GuideStep == 1 || GuideStep == 4) {
				FnSeptMove ();
				Tr_VirsulPull.SetActive (true);
			}

		}
		public void MyDrag(UnityEngine.EventSystems.PointerEventData eventData){
			// The drag in screen pixels, from the press point to the current pointer.
			Vector2 ejectForce = eventData.position - eventData.pressPosition;
			// Only the pull away from the target counts: the drag is projected onto the
			// target-to-cue-ball direction.
			ejectForce = FnForwardForce (ejectForce, mCueBallTrans.position - GuideTransform.position);
			// Pull strength from 0 to 1, where 200 px is full strength. For example, a 100 px pull
			// gives 0.5, and maxWidth below becomes (260-40)*0.5+40 = 150.
			float angle = ejectForce.magnitude / 200f;
			angle = Mathf.Min (angle, 1);
			FnDoCueBall (false);
			Tr_PlayerTip.SetActive (false);
			// Vector2.Angle is unsigned, so the sign restores the direction. A rightward pull
			// gives 180 and a downward pull gives 90, so the arrow points opposite the pull,
			// toward the target.
			float angle2 = Vector2.Angle (Vector2.right, ejectForce);
			int sign = ejectForce.y > 0 ? -1 : 1;
			angle2 = (180 - angle2) * sign;
			Tr_VirsulPull.SetLocalRotationZ (angle2);
			mCueBallIconTrans.SetLocalEulerAngle (new Vector3 (0, 0, angle2 - 90));
			Tr_VirsulPull.position = mCueBallTrans.position;
			Tr_VirsulPull.SetActive (true);
			float width = 260;
			float minWidth = 40;
			float maxWidth = (width - minWidth) * angle + minWidth;
			var widgetArow1 = Tr_VirsulPull.Find ("Step1") as RectTransform;
			var widgetArow2 = Tr_VirsulPull.Find ("Step2") as RectTransform;
			var widgetArow3 = Tr_VirsulPull.Find ("Step3") as RectTransform;
			// One of three arrow sprites is shown depending on the width: under 100, under 160, or
			// longer. The other two are scaled to zero.
			if (maxWidth < 100) {
				widgetArow1.localScale = Vector3.one;
				widgetArow2.localScale = Vector3.zero;
				widgetArow3.localScale = Vector3.zero;
				widgetArow1.sizeDelta = new Vector2 (maxWidth, widgetArow1.sizeDelta.y);
				
			} else if (maxWidth < 160) {
				widgetArow1.localScale = Vector3.zero;
				widgetArow2.localScale = Vector3.one;
				widgetArow3.localScale = Vector3.zero;
				widgetArow2.sizeDelta = new Vector2 (maxWidth, widgetArow2.sizeDelta.y);
			} else {
				widgetArow1.localScale = Vector3.zero;
				widgetArow2.localScale = Vector3.zero;
				widgetArow3.localScale = Vector3.one;
				widgetArow3.sizeDelta = new Vector2 (maxWidth+20.5f, widgetArow3.sizeDelta.y);
			}
			
			//虚线发射
			PolyphoneDottedUIData uidata = new PolyphoneDottedUIData ();
			uidata.DemonstrateObject = Rigidbody_CueBall;
			uidata.Dir = -ejectForce;
			UIManager.Instance.OpenUI<PolyphoneDottedUI>(data:uidata);
			
		}


		public void MyEndDrag(UnityEngine.EventSystems.PointerEventData eventData){
			FnDoCueBall (true);
			Tr_VirsulPull.SetActive (false);
			mCueBallTrans.SetLocalEulerAngle (Vector3.zero);
			if (GuideStep == 2) {
				// The step 2 shot ignores the drag and always flies straight at the target at
				// speed 3.
				Rigidbody_CueBall.velocity = (Vector2)((GuideTransform.position - mCueBallTrans.position).normalized * 3f);
				mIsBallMoving = true;
				Btn_Mask.SetActive (true);
			} else if (GuideStep == 5) {
				Vector2 ejectForce = eventData.position - eventData.pressPosition;
				// Strength is clamped to between 0.3 and 1, giving speeds of 3 to 10 toward the
				// target. For example, a 150 px pull gives 0.75 and a speed of 7.5.
				float angle = Mathf.Max (0.3f, ejectForce.magnitude / 200f);
				angle = Mathf.Min (1f, angle);
				Rigidbody_CueBall.velocity = (Vector2)((GuideTransform.position - mCueBallTrans.position).normalized * 10f*angle);
				mIsBallMoving = true;
				Btn_Mask.SetActive (true);
			}
			//关闭虚线发射
			UIManager.Instance.HideUI<PolyphoneDottedUI> ();

		}
		protected T  FnGetDataControl<T>() where T : DataControlBase {
			return GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<T>();
		}

		/// <summary>
		/// Returns the loader's resources and closes the panels this one may have opened.
		/// </summary>
		protected override void OnBeforeDestroy()
		{
			base.OnBeforeDestroy();
			Loader.Recycle2Cache ();
			UIManager.Instance.CloseUI<PolyphoneEndUI>();
			UIManager.Instance.CloseUI<PolyphoneDottedUI>();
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

		public PolyphoneGuideGameUIData mData {
			get {
				// Creates empty data lazily, so reading is possible even after ClearUIComponents
				// sets it to null.
				return mPrivateData ?? (mPrivateData = new PolyphoneGuideGameUIData ());
			}
			set {
				// Writes the base class's data field too, so both references stay in step.
				mUIData = value;
				mPrivateData = value;
			}
		}
		private PolyphoneGuideGameUIData mPrivateData;

		protected override void ClearUIComponents()
		{
			Tr_VirsulPull = null;
			Rigidbody_CueBall = null;
			Tr_PlayerTip = null;
			Tr_Rigidbody_RedBall = null;
			Tr_Rigidbody_RedBall2 = null;
			Tr_Content = null;
			Txt_Content = null;
			Tr_ContentPos1 = null;
			Tr_ContentPos2 = null;
			Tr_ContentPos3 = null;
			Txt_ResidueTime = null;
			Img_Setting = null;
			Btn_Notice = null;
			Img_DragArea = null;
			Btn_ClickMask = null;
			Btn_Mask = null;
			Tr_Crown = null;
			Txt_CrownTimer = null;
			Tr_Finger = null;
			
			mData = null;
		}
		/// <summary>
		/// The text shown by the art font, passed to it in OnInit.
		/// </summary>
		private string mGuideText= "jiǎ";
	}
}
