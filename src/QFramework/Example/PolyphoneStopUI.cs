/*
 * Pause panel opened during a game. OnInit sends PolyGameQMsg(true, 0) and PoQMsg(true), and
 * OnBeforeDestroy sends PolyGameQMsg(false, 0), so those two messages bracket the panel's life.
 * Continue sends PoQMsg(false) after closing. The retry, back, sound and music buttons send
 * events, and Update mirrors the stored mute flags onto the slash images each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	// Generate Id:584f07aa-ca79-49e3-985c-05be178d4b45
	public class PolyphoneStopUIData : UIPanelData
	{
	}
	public class PolyphoneStopUI : UIPanel
	{
		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Image Btn_Retry;
		[SerializeField] public Image Btn_Back;
		[SerializeField] public Image Btn_Continue;

		[SerializeField] public Image Btn_Audio;
		[SerializeField] public Image Img_AudioGun;
		[SerializeField] public Image Btn_Music;
		[SerializeField] public Image Img_MusicGun;
#pragma warning restore 0109
		#endregion

		#region Message Define
		public const string NAME = "PolyphoneStopUI";

		#endregion

		PolyphoneStopUIData mPrivateData;
		GameObject mAudio_Gun;
		GameObject mMusic_Gun;

		PolyphoneLogicData mPolyLogicData;
		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
        {
			mData = uiData as PolyphoneStopUIData ?? new PolyphoneStopUIData();
			SendMsg(new PolyGameQMsg(true, 0));
			mPolyLogicData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
			Btn_Retry.AddOnClick((go) =>
			{

				// Retry only sends the event and leaves this panel open, unlike Back and Continue.
				this.SendEvent<QMsgPoID>(QMsgPoID.GameRestart);
			});
			Btn_Back.AddOnClick((go) =>
			{
				this.SendEvent<QMsgPoID>(QMsgPoID.GameToSelectPanel);
				CloseSelf();
			});
			Btn_Continue.AddOnClick((go) =>
			{
				CloseSelf();
				SendMsg(new PoQMsg(false));
			});
			Btn_Audio.AddOnClick((go) =>
			{
				this.SendEvent<QMsgPoID>(QMsgPoID.SetAudioSwitch);
			});
			Btn_Music.AddOnClick((go) =>
			{
				this.SendEvent<QMsgPoID>(QMsgPoID.SetMusicSwitch);
			});

			// Update reads these every frame, so the slash images' GameObjects are cached once
			// here.
			mAudio_Gun = Img_AudioGun.gameObject;
			mMusic_Gun = Img_MusicGun.gameObject;
			SendMsg(new PoQMsg(true));
		}

		private void Update()
		{
			mAudio_Gun.SetActive(mPolyLogicData.AuCache.IsAudioMuteOn);
			mMusic_Gun.SetActive(mPolyLogicData.AuCache.IsMusicMuteOn);
		}

		protected override void OnBeforeDestroy()
		{
			base.OnBeforeDestroy();
			// Sent here rather than from each button, so it pairs with the true message sent in
			// OnInit.
			SendMsg(new PolyGameQMsg(false, 0));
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
		
		public PolyphoneStopUIData mData
		{
			get => mPrivateData ?? (mPrivateData = new PolyphoneStopUIData());

			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Btn_Retry = null;
			Btn_Back = null;
			Btn_Continue = null;
			Btn_Audio = null;
			Img_AudioGun = null;
			Btn_Music = null;
			Img_MusicGun = null;
			
			mData = null;
		}
	}
}
