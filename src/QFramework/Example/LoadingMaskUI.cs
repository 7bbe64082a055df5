/*
 * A loading overlay that shows caller-supplied text followed by an animated run of zero to three
 * dots, and can close itself after a countdown. OnInit stores the data, copies its CloseTimer and
 * starts the dot coroutine. OnOpen reloads the timer from the data it is given. Update counts the
 * timer down each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	// Generate Id:eb4803d4-7c93-41de-941e-1987aa275907
	public class LoadingMaskUIData : UIPanelData
	{
		public string Content;
		/// <summary>
		/// Seconds before the mask closes itself; zero or less keeps it open until some other
		/// caller closes it.
		/// </summary>
		public float CloseTimer = 0;
	}
	public class LoadingMaskUI : UIPanel
	{
		#region uiPart
#pragma warning disable 0109

		[SerializeField] public Text Txt_Content;
#pragma warning restore 0109
		#endregion

		#region Message Define
		public const string NAME = "LoadingMaskUI";

		#endregion

		LoadingMaskUIData mPrivateData;
		private float CloseTimer;
		protected override void ProcessMsg(int eventId, QMsg msg)
		{
		}

		protected override void OnInit(IUIData uiData)
        {
			mData = uiData as LoadingMaskUIData ?? new LoadingMaskUIData();
			CloseTimer = mData.CloseTimer;
			StartCoroutine("FnSetLoadingTextLoop");
		}
		
		private void Update()
		{
			// Example: with CloseTimer 2, each frame's delta is taken off, and the panel closes on
			// the first frame the value drops below zero, about two seconds in.
			if (CloseTimer > 0)
			{
				CloseTimer -= Time.deltaTime;

				if (CloseTimer < 0)
				{
					CloseSelf();
				}
			}
		}
		IEnumerator FnSetLoadingTextLoop()
		{
			// One full cycle of four states takes two seconds. Content is read on every step, so
			// the label follows whatever mData holds at that moment.
			while (true)
			{
				Txt_Content.text = mData.Content;
				yield return new WaitForSeconds(0.5f);
				Txt_Content.text = mData.Content + "·";
				yield return new WaitForSeconds(0.5f);
				Txt_Content.text = mData.Content + "··";
				yield return new WaitForSeconds(0.5f);
				Txt_Content.text = mData.Content + "···";
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		protected override void OnOpen(IUIData uiData)
		{
			var mData = uiData as LoadingMaskUIData ?? new LoadingMaskUIData();
			CloseTimer = mData.CloseTimer;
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
		
		public LoadingMaskUIData mData
		{
			// Never returns null: when no data is stored, a default instance is created and
			// cached, so this also holds after ClearUIComponents sets it to null.
			get => mPrivateData ?? (mPrivateData = new LoadingMaskUIData());

			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}

		protected override void ClearUIComponents()
		{
			Txt_Content = null;
			
			mData = null;
		}
	}
}
