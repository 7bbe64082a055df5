/*
 * Turns drags on this panel into aiming messages and runs a crown countdown. OnBeginDrag records
 * the start point only when the drag begins on this object. OnDrag and OnEndDrag then send one
 * shared PolyGameQMsg holding the screen offset from that point, with IsDraging true during the
 * drag and false at its end. Update counts the crown timer down while GameSt is Play and redraws
 * the mm:ss text once per whole second.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LORSAFEN.Extension;

namespace QFramework.Example
{
    public class PolyPlayerOperationItem :UIElement, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private Vector2 mBeginPosition;
        private RectTransform mSelfRectTransform;
        private bool mCurrentDragEnable;
        /// <summary>
        /// One message object is reused for every send, so receivers get the same instance each
        /// time.
        /// </summary>
        private PolyGameQMsg mPoQMsg = new PolyGameQMsg(false, Vector2.zero);
        [HideInInspector]
        public float mCrownCountTimer;
        /// <summary>
        /// Last whole second drawn; -1 forces the first Update to draw the text.
        /// </summary>
        private int mIntCountTimer = -1;
        public PolyGameStatus GameSt { get; set; }
        public int LevelId { get; set; }

        [SerializeField]
        public Text Txt_ResidueTime;
        [SerializeField]
        public RectTransform Tr_Crown;
        [SerializeField]
        public Image Btn_Spec;
        [SerializeField]
        public Image Img_CrownIcon;
        [SerializeField]
        public Text Txt_CrownTimer;
        [SerializeField]
        public RectTransform Tr_Hint;
        [SerializeField]
        public Text Txt_Hint;

        public override string ComponentName
        {
            get { return "PolyPlayerOperationItem"; }
        }

        void Awake()
        {
            mSelfRectTransform = GetComponent<RectTransform>();
            // Sets raycastTarget on the panel's Image, which decides whether it receives drag
            // events.
            FnSetOpEnable(true);

            Tr_Hint.SetActive(false);
            Btn_Spec.AddOnClick((go) =>
            {
                Tr_Hint.SetActive(!Tr_Hint.gameObject.activeInHierarchy);
            });
            // Literal backslash-n sequences in the config text become real line breaks.
            Txt_Hint.text = this.FnGetDataControl<GlobalDataControl>().GetValueById(1013).Replace("\\n","\n");
            mCrownCountTimer = this.FnGetDataControl<GlobalDataControl>().GetValueById(1012).TryToFloatOrZero();
            GameSt = PolyGameStatus.Play;
        }

        void Update()
        {
            if (GameSt != PolyGameStatus.Play || mCrownCountTimer <= 0.0f)
            {
                return;
            }
            // Unscaled time keeps the countdown running when Time.timeScale changes.
            mCrownCountTimer -= Time.unscaledDeltaTime;
            if (mIntCountTimer != (int)mCrownCountTimer)
            {
                mIntCountTimer = (int)mCrownCountTimer;
                // On reaching zero, the icon gets a new material and a failure effect once.
                // Setting the timer to 0 makes later Updates return early.
                if (mIntCountTimer <= 0)
                {
                    mIntCountTimer = 0;
                    Img_CrownIcon.material = new Material(Shader.Find("Xy/UI/PartArea"));
                    mCrownCountTimer = 0;
                    ResLoader loader = ResLoader.Allocate();
                    var effect = GameObject.Instantiate(loader.LoadSync<GameObject>("failurecrown"), Img_CrownIcon.transform);
                    effect.transform.localPosition = Vector3.zero;
                    loader.Recycle2Cache();
                }
                // Minutes and seconds are each drawn as two digits, so 125 seconds gives 02:05.
                int min = mIntCountTimer / 60;
                int ss = mIntCountTimer % 60;
                Txt_CrownTimer.text = (min / 10).ToString() + (min % 10).ToString() + ":" +
                                      (ss / 10).ToString() + (ss % 10).ToString();
            }
        }
        
        protected T FnGetDataControl<T>() where T : DataControlBase
        {
            return GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<T>();
        }

        public void FnSetOpEnable(bool enable)
        {
            GetComponent<Image>().raycastTarget = enable;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Tr_Hint.SetActive(false);
            // A drag that starts on another object is ignored until the next drag begins.
            if (gameObject == eventData.pointerEnter)
            {
                mCurrentDragEnable = true;
                mPoQMsg.DragScreenDis = Vector2.zero;
                mBeginPosition = eventData.position;
            }
            else
            {
                mCurrentDragEnable = false;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!mCurrentDragEnable)
                return;

            mPoQMsg.IsDraging = true;
            Vector2 curScreenDis = eventData.position - mBeginPosition;

            mPoQMsg.DragScreenDis = curScreenDis;
            SendMsg(mPoQMsg);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!mCurrentDragEnable)
                return;

            mPoQMsg.IsDraging = false;
            Vector2 curScreenDis = eventData.position - mBeginPosition;

            mPoQMsg.DragScreenDis = curScreenDis;
            SendMsg(mPoQMsg);
        }

        public void Clear()
        {
            Txt_ResidueTime = null;
            Tr_Crown = null;
            Btn_Spec = null;
            Img_CrownIcon = null;
            Txt_CrownTimer = null;
            Tr_Hint = null;
            Txt_Hint = null;
        }
    }
}
