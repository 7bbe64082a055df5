/*
 * Fills the end-of-level result card. Up to three star images switch to the lit sprite. The card
 * then takes either a failure branch, which shows the text after the first '|' of the hint, or a
 * success branch, which spawns a success effect, shows one of two banner images and runs the crown
 * coroutine. Both branches play a sound and turn on one randomly chosen pet under their pet root.
 * FnSetScoreDisplay is the entry point; Clear drops the serialized references.
 */
using System.Collections;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LORSAFEN.Extension;
namespace QFramework.Example
{
    public class PolyEndScoreItem : UIElement
	{
        [SerializeField]
        public Image Img_LightScore;
        [SerializeField]
        public Animator Anim_ScoreNote;
        [SerializeField]
        public Image Img_Score3;
        [SerializeField]
        public Image Img_Score2;
        [SerializeField]
        public Image Img_Score1;
        [SerializeField]
        public RectTransform Tr_Failure;
        [SerializeField]
        public Animator Tr_PolyphoneFailPet;
        [SerializeField]
        public RectTransform Tr_FailEffect;
        [SerializeField]
        public Text Txt_TiShi;
        [SerializeField]
        public RectTransform Tr_Success;
        [SerializeField]
        public Animator Tr_PolyphoneSuccPet;
        [SerializeField]
        public RectTransform Tr_SuccEffect;
        [SerializeField]
        public Image Img_GXGG;
        [SerializeField]
        public Image Img_WMGG;
        [SerializeField]
        public RectTransform Rt_Crown;

        public void FnSetScoreDisplay(int score, bool hasCrown, string hint)
        {
            MyDebug.Log.Invoke("得分 = " + score);
            // Stars fill from the left: score 2 lights Img_Score1 and Img_Score2 while Img_Score3
            // keeps its own sprite, and score 0 lights none.
            Img_Score1.sprite = score > 0 ? Img_LightScore.sprite : Img_Score1.sprite;
            Img_Score2.sprite = score > 1 ? Img_LightScore.sprite : Img_Score2.sprite;
            Img_Score3.sprite = score > 2 ? Img_LightScore.sprite : Img_Score3.sprite;

            // Turning the object off and on again restarts its animator from the start each time a
            // score is set.
            Anim_ScoreNote.SetActive(false).SetActive(true);

            if (score <= 0)
            {
                FnFailure(hint);
                return;
            }
            // Only a score of 3 or more counts as perfect.
            FnSuccess(score >= 3, hasCrown);
        }

        private void FnFailure(string hint)
        {
            // The hint needs at least one '|', since only the part after the first one is shown;
            // the success path never reads the hint, so an empty one is fine there.
            Txt_TiShi.text = hint.Split('|')[1];
            Tr_Failure.SetActive(true);
            Tr_Success.SetActive(false);
            GameLogic.Instance.Cls_AudioManager.FnPlayEffect("Audio_Failure", false);

            FnRandomActivePet(Tr_PolyphoneFailPet.transform);
        }

        private void FnSuccess(bool isPerfect, bool hasCrown)
        {
            var loader = ResLoader.Allocate();
            var succObj = loader.LoadSync<GameObject>("SuccessEffect");
            var go = GameObject.Instantiate(succObj, Vector3.zero, Quaternion.identity, Tr_SuccEffect);
            // Instantiate with a parent takes the position as world space, so the local position
            // is zeroed to centre the effect on Tr_SuccEffect.
            go.transform.localPosition = Vector3.zero;
            loader.Recycle2Cache();

            // Exactly one banner is visible: Img_WMGG for a perfect score, Img_GXGG otherwise.
            Img_GXGG.SetActive(!isPerfect);
            Img_WMGG.SetActive(isPerfect);

            Tr_Failure.SetActive(false);
            Tr_Success.SetActive(true);

            StartCoroutine(FnCrownAimi(hasCrown));
            GameLogic.Instance.Cls_AudioManager.FnPlayEffect("Audio_Victory", false);

            FnRandomActivePet(Tr_PolyphoneSuccPet.transform);
        }

        private void FnRandomActivePet(Transform petRoot)
        {
            int count = petRoot.childCount;
            // Random.Range with ints excludes the upper bound, so index runs from 0 to count − 1;
            // petRoot needs at least one child.
            int index = Random.Range(0, count);
            petRoot.GetChild(index).SetActive(true);
        }

        private IEnumerator FnCrownAimi(bool hasCrown)
        {
            if (hasCrown)
            {
                // With a crown, it is hidden for 0.5 s and then grows from zero to full size over
                // 0.35 s. Its Icon child then pulses between 0.9 and 1.1 scale every 0.3 s in a
                // loop with no exit, so the coroutine runs until the object is disabled or
                // destroyed. The lines after the if run only without a crown.
                Rt_Crown.SetActive(false);
                yield return new WaitForSeconds(0.5f);
                Rt_Crown.SetActive(true);
                Rt_Crown.SetLocalScaleXY(0, 0);
                Rt_Crown.DOScale(Vector3.one, 0.35f);
                yield return new WaitForSeconds(0.35f);
                var animTrans = Rt_Crown.Find("Icon");
                var loopTimer = 0.3f;
                while (true)
                {
                    animTrans.DOScale(new Vector3(0.9f, 0.9f, 0.9f), loopTimer);
                    yield return new WaitForSeconds(loopTimer);
                    animTrans.DOScale(new Vector3(1.1f, 1.1f, 1.1f), loopTimer);
                    yield return new WaitForSeconds(loopTimer);
                }
            }
            Rt_Crown.SetActive(false);
            yield return null;
            MyDebug.Log.Invoke("皇冠动画结束");
        }

        public void Clear()
        {
            Img_LightScore = null;
            Anim_ScoreNote = null;
            Img_Score3 = null;
            Img_Score2 = null;
            Img_Score1 = null;
            Tr_Failure = null;
            Tr_PolyphoneFailPet = null;
            Tr_FailEffect = null;
            Txt_TiShi = null;
            Tr_Success = null;
            Tr_PolyphoneSuccPet = null;
            Tr_SuccEffect = null;
            Img_GXGG = null;
            Img_WMGG = null;
            Rt_Crown = null;
        }

        public override string ComponentName
        {
            get
            {
                return "PolyEndScoreItem";
            }
        }
    }
}
