/*
 * The start page: a start button gated by an agreement toggle, a link that opens the agreement
 * popup, a slide-out settings strip with sound and music switches, and the version label. Start
 * wires the click handlers. Update mirrors the stored mute flags onto the slash images every
 * frame, so the switch buttons only send events and never touch the images. FnDoActive slides the
 * whole page in from the right or out to the left, and FnDoSetting animates the settings strip.
 * Each keeps its own tweener field, which is null whenever no animation of that kind is running.
 */
using DG.Tweening;
using LORSAFEN.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class PolyphoneLoginItem : UIElement
	{

		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Image StartText;

		[SerializeField] public Image Img_Start;

		[SerializeField] public RectTransform Rt_SettingItems;
		[SerializeField] public Image Img_Audio;
		[SerializeField] public Image Img_Audio_XieGan;

		[SerializeField] public Image Img_Music;
		[SerializeField] public Image Img_Music_XieGun;

		[SerializeField] public Image Img_Setting;
		[SerializeField] public RectTransform Rt_SettingHidePos;
		[SerializeField] public RectTransform Rt_SettingShowPos;

		[SerializeField] public RectTransform Rt_GeShengRoot;
		[SerializeField] public Toggle Tog_Confirm;
		[SerializeField] public Text Txt_Tips;
#pragma warning restore 0109
		[SerializeField] public Text Txt_Version;

		#endregion
		private Tweener mSettingTweener;
		private Tweener mSelfTweener;

		private GameObject mAudio_XieGun;
		private GameObject mMusic_XieGun;

		private PolyphoneLogicData mPolyLogicData;

		/// <summary>
		///     组件名称（请勿修改）
		/// </summary>
		public override string ComponentName { get { return "PolyphoneLoginItem"; } }


		private void Start()
		{
			mPolyLogicData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
			mAudio_XieGun = Img_Audio_XieGan.gameObject;
			mMusic_XieGun = Img_Music_XieGun.gameObject;
			Img_Start.AddOnClick((go) =>
			{
				// Entry is allowed only while the agreement toggle is on; otherwise a tip asks the
				// player to tick it.
				if (Tog_Confirm.isOn)
					SendMsg(new PoQMsg(typeof(PolyphoneEnterItem)));
				else
					UIMgr.GetPanel<UITips>().FnPopupTips("请确认勾选同意服务条款，即可进入游戏");
			});
			Img_Setting.AddOnClick((go) =>
			{
				FnDoSetting();
			});
			Img_Audio.AddOnClick((go) =>
			{
				// Only the event is sent here; the slash image changes when Update next reads the
				// mute flag.
				this.SendEvent<QMsgPoID>(QMsgPoID.SetAudioSwitch);
			});
			Img_Music.AddOnClick((go) =>
			{
				this.SendEvent<QMsgPoID>(QMsgPoID.SetMusicSwitch);
			});

			Txt_Tips.AddOnClick((go) =>
			{
				UIMgr.OpenPanel<AgreementUI>(UILevel.PopUI);
			});
			ResLoader loader = ResLoader.Allocate();
			Txt_Version.text = "v." + mPolyLogicData.Str_Version;
			loader.Recycle2Cache();
		}

		private void Update()
		{
			mAudio_XieGun.SetActive(mPolyLogicData.AuCache.IsAudioMuteOn);
			mMusic_XieGun.SetActive(mPolyLogicData.AuCache.IsMusicMuteOn);
		}

		public void FnDoActive(bool isActive)
		{
			//先杀掉tween
			if (mSelfTweener != null)
			{
				// Kill(false) stops the tween without running its OnComplete, so a hide that is
				// cut short by a show does not deactivate the page afterwards.
				mSelfTweener.Kill(false);
			}

			RectTransform rt = GetComponent<RectTransform>();
			if (isActive)
			{
				gameObject.SetActive(true);
				// The page starts one screen width to the right, so the 0.4 s tween slides it into
				// place at zero.
				rt.SetAnchoredPositionX(UIManager.Instance.GetResolution().x);
				mSelfTweener = rt.DOAnchorPos(Vector2.zero, 0.4f).OnComplete(() => mSelfTweener = null);
			}
			else
			{
				// Keeps the current y and moves one screen width to the left; the object is
				// deactivated only once the slide ends.
				Vector2 anchoredPosition = new Vector2(-UIManager.Instance.GetResolution().x, rt.anchoredPosition.y);
				mSelfTweener = rt.DOAnchorPos(anchoredPosition, 0.4f).OnComplete(() =>
				{
					gameObject.SetActive(false);
					mSelfTweener = null;
				});

				//隐藏子页面的设置
				FnDoSetting(true);
			}
		}


		/// <summary>
		/// 设置
		/// </summary>
		/// <param name="isForceHide">是否强行隐藏</param>
		public void FnDoSetting(bool isForceHide = false)
		{
			if (isForceHide)
			{
				if (mSettingTweener != null)
				{
					mSettingTweener.Kill(false);
					mSettingTweener = null;
				}
				// A forced hide skips the animation and places the strip at the hidden position,
				// ready for the next slide in.
				Rt_SettingItems.position = Rt_SettingHidePos.position;
				Rt_SettingItems.SetActive(false);
				return;
			}
			// A click while either slide is running is ignored, because the tweener is cleared
			// only in OnComplete or by a forced hide.
			if (mSettingTweener == null)
			{
				if (Rt_SettingItems.IsNullOrInactive())
				{
					Rt_SettingItems.SetActive(true);
					mSettingTweener = Rt_SettingItems.DOMove(Rt_SettingShowPos.position, 0.3f)
																			.OnComplete(() => mSettingTweener = null);
				}
				else
				{
					mSettingTweener = Rt_SettingItems.DOMove(Rt_SettingHidePos.position, 0.3f)
																			.OnComplete(() =>
																			{
																				mSettingTweener = null;
																				Rt_SettingItems.SetActive(false);
																			});
				}
			}
		}

		public void Clear()
		{
			StartText = null;
			Img_Start = null;
			Rt_SettingItems = null;
			Img_Audio = null;
			Img_Audio_XieGan = null;
			Img_Music = null;
			Img_Music_XieGun = null;
			Img_Setting = null;
			Rt_SettingHidePos = null;
			Rt_SettingShowPos = null;
			Rt_GeShengRoot = null;
			Tog_Confirm = null;
			Txt_Tips = null;
			Txt_Version = null;
		}
	}
}
