/*
 * Builds and runs one level of a ball-flicking board. FnInit loads prefabs and level config,
 * spawns balls and walls as children of this transform, and hooks the cue ball's collision and
 * trigger callbacks. FnDoShoot launches a shot. Update then watches every tracked rigidbody until
 * all have nearly stopped, and sends PolyGameQMsg(false) to end the turn. Trigger hits on matching
 * balls remove those balls from both shared lists, play effects and audio, and send
 * PolyGameQMsg(true) once none remain. FnDispPull and FnDoCueBall drive the aiming visuals, and
 * FnSetGamePauseStatus freezes and restores velocities through mPauseStatusDic.
 */
using QFramework.Example;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

namespace QFramework.Example
{
    public class PolyObjItem : UIElement
    {
        /// <summary>
        /// Set by FnDoShoot and cleared by Update once every tracked body has stopped; Update
        /// checks for the end of a turn only while this is true.
        /// </summary>
        private bool mIsColliderChecking;//是否需要检测小球碰撞停止

        /// <summary>
        /// True between FnSetGamePauseStatus(true) and FnSetGamePauseStatus(false). It blocks the
        /// stop check in Update, so the zeroed velocities of a pause are not read as a finished
        /// turn.
        /// </summary>
        private bool mStopGame; //暂停状态下停止检测小球
        /// <summary>
        /// FnInit adds the loaded ball prefab here, and index 0 is instantiated for both matching
        /// and non-matching balls.
        /// </summary>
        private List<GameObject> mBallPrefabs = new List<GameObject>();
        /// <summary>
        /// Every body whose motion decides when a turn ends: the cue ball first, then each spawned
        /// ball. Eaten balls are removed from it.
        /// </summary>
        private List<Rigidbody2D> mAllRigidbodyList = new List<Rigidbody2D>();
        public List<GameObject> mWallObjList = new List<GameObject>();

        private GameObject mArtFont;
        private GameObject mPolyBoomEffect;
        private ResLoader Loader;
        /// <summary>
        /// Holds only the balls of type Same. FnCueBallTrigger eats these, and the level ends when
        /// the list empties.
        /// </summary>
        private List<Rigidbody2D> mSameSubBallRigidbodyDic = new List<Rigidbody2D>();
        private Transform Tr_IconCueBall;
        private GameObject Ob_Trail;
        /// <summary>
        /// Set once the last matching ball is eaten; from then on Update no longer ends turns.
        /// </summary>
        private bool IsGameEnd;
        private int LevelId;
        /// <summary>
        /// Seconds the art-font stays at full size in FnTriggerEffect before shrinking, read from
        /// global config in Start.
        /// </summary>
        private float mWenZiStateTime;
        private FBData mFBData;
        /// <summary>
        /// Velocities saved by a pause, keyed by body and replayed on resume.
        /// </summary>
        private Dictionary<Rigidbody2D, Vector3> mPauseStatusDic = new Dictionary<Rigidbody2D, Vector3>();
        /// <summary>
        /// At most one of this tween and the next is alive at a time, because FnDoCueBall kills one
        /// before starting the other.
        /// </summary>
        private Tweener mCueballTweenerToNormal;
        private Tweener mCueballTweenerToSmall;
        /// <summary>
        /// Text shown by the art-font after each eat, taken from the part after the first '|' of
        /// the cue ball's config text.
        /// </summary>
        private string mCurContent = "";

        [SerializeField]
        public RectTransform Tr_VirsulPull;
        [SerializeField]
        public Rigidbody2D Rigidbody_CueBall;
        [SerializeField]
        public Animator Tr_PlayerTip;

        public override string ComponentName
        {
            get { return "PolyObjItem"; }
        }

        void Start()
        {
            // The cue ball's Icon collider stays off until a shot, so it cannot eat balls while
            // the player is aiming.
            FnCueBallColliderActive(false);
            mWenZiStateTime = this.FnGetDataControl<GlobalDataControl>().GetValueById(1011).TryToFloatOrZero();
        }

        // Update is called once per frame
        void Update()
        {
            //检测母球停止运动
            if (mIsColliderChecking && !mStopGame && !IsGameEnd)
            {
                // A body that is missing, inactive or below a squared speed of 1 is snapped to
                // zero and not counted. For example, speeds of 0.5 and 0.8 give a count of 0, so
                // the turn ends.
                int notZeroCount = 0;
                mAllRigidbodyList.ForEach(item =>
                {
                    if (item.IsNullOrInactive() || item.velocity.sqrMagnitude < 1.0f)
                    {
                        //item.velocity === Vector2.zero;会有奇怪的误差,导致指示环无法退回到下方等错误,所以这里改为强制赋值
                        item.velocity = Vector2.zero;
                    }
                    else
                    {
                        notZeroCount++;
                    }
                });

                //在这里判定玩家回合结束
                if (notZeroCount == 0)
                {
                    // Checking stops and the Icon collider goes off before the message is sent, so
                    // one stopped state yields a single PolyGameQMsg(false).
                    mIsColliderChecking = false;
                    FnCueBallColliderActive(false);
                    SendMsg(new PolyGameQMsg(false));
                }
            }

            // Runs every frame, even when not checking, so the aiming ring follows the cue ball.
            Tr_VirsulPull.position = Rigidbody_CueBall.transform.position;
        }

        /// <summary>
        /// Toggles the circle collider on the cue ball's Icon child. FnDoShoot turns it on and
        /// Update turns it off when the turn ends.
        /// </summary>
        private void FnCueBallColliderActive(bool isActive)
        {
            Rigidbody_CueBall.transform.Find("Icon").GetComponent<CircleCollider2D>().enabled = isActive;
        }

        //发射前，需要暂停后,再恢复
        public void FnSetGamePauseStatus(bool isPause)
        {
            // A repeated call with the same state does nothing, so a second pause cannot overwrite
            // the saved velocities with zeros.
            if (mStopGame == isPause)
            {
                return;
            }

            mStopGame = isPause;
            if (isPause)
            {
                // Each tracked body's current velocity is stored before it is zeroed, so resume
                // can replay it.
                mPauseStatusDic.Clear();
                mAllRigidbodyList.ForEach(item =>
                {
                    mPauseStatusDic.Add(item, item.velocity);
                    item.velocity = Vector3.zero;
                });
            }
            else
            {
                // Only bodies still in mAllRigidbodyList get their velocity back, so a ball
                // removed from that list in the meantime stays out.
                mPauseStatusDic.ForEach((k, v) =>
                {
                    //获取存在的实例
                    var instance = mAllRigidbodyList.Find(x => x == k);
                    if (instance != null)
                    {
                        instance.velocity = v;
                    }
                });

                mPauseStatusDic.Clear();
            }
        }

        /// <summary>
        /// Must run before any shot. It fills the tracked lists and hooks the callbacks that
        /// Update, FnCueBallTrigger and FnCueBallCollider rely on.
        /// </summary>
        public void FnInit(int level)
        {
            LevelId = level;
            Tr_VirsulPull.SetActive(false);
            // A repeat call reuses the existing loader; OnBeforeDestroy recycles it.
            Loader = Loader ?? new ResLoader();

            //Load Prefab
            mBallPrefabs.Add(Loader.LoadSync<GameObject>("Rigidbody_RedBall"));
            // The art-font instance stays hidden and serves only as the template that
            // FnTriggerEffect clones for each eat.
            mArtFont = GameObject.Instantiate(Loader.LoadSync<GameObject>("ArtFont"), transform);
            mPolyBoomEffect = Loader.LoadSync<GameObject>("BOOM");
            mArtFont.SetActive(false);

            // The cue ball always comes first in the tracked list, so a turn ends only once the
            // cue ball has also stopped.
            mAllRigidbodyList.Clear();
            mAllRigidbodyList.Add(Rigidbody_CueBall);

            // Collision events on the cue ball root play hit sounds, while trigger events from the
            // child component do the eating.
            Rigidbody_CueBall.GetComponent<PolyCueballCollisionCheck>().OnCollisionEnterCallback = FnCueBallCollider;
            Rigidbody_CueBall.GetComponentInChildren<PolyCueballCollisionCheck>().OnTriggerEnterCallback =
                FnCueBallTrigger;
            Tr_IconCueBall = Rigidbody_CueBall.transform.Find("Icon");

            var globalData = this.FnGetDataControl<GlobalDataControl>();
            // Each config value is divided by 100, so a stored 80 becomes 0.8.
            float bounciness = globalData.GetValueById(1007).TryToFloatOrZero() / 100.0f;
            float dragForce = globalData.GetValueById(1008).TryToFloatOrZero() / 100.0f;
            float wallBounciness = globalData.GetValueById(1020).TryToFloatOrZero() / 100.0f;

            GameObject go = null;
            // Each config entry spawns or sets up one object according to its propType. go keeps
            // the last created object, so the later Barrier fields can attach controllers to it.
            var list = this.FnGetDataControl<FBPolyhoneLevelDataControl>().FnGetConfigByLevelId(level);
            string polyName = "";
            list.ForEach((index, item) =>
            {
                switch (item.propType)
                {
                    // Matching balls go into both lists: the eat list and the tracked list.
                    case PolyPropType.Same:
                        go = GameObject.Instantiate(mBallPrefabs[0], transform);
                        var rectT = go.GetComponent<RectTransform>();
                        rectT.anchoredPosition = item.anchroPos;
                        go.transform.Find("Txt_Content").GetComponent<Text>().text = item.text;
                        //子弹图层
                        go.layer = 8;
                        var subRigidbody = go.GetComponent<Rigidbody2D>();
                        subRigidbody.drag = dragForce;
                        mSameSubBallRigidbodyDic.Add(subRigidbody);
                        mAllRigidbodyList.Add(go.GetComponent<Rigidbody2D>());
                        break;
                    // Non-matching balls are tracked but never eaten, because FnCueBallTrigger
                    // searches only mSameSubBallRigidbodyDic.
                    case PolyPropType.Different:
                        go = GameObject.Instantiate(mBallPrefabs[0], transform);
                        var rectTA = go.GetComponent<RectTransform>();
                        rectTA.anchoredPosition = item.anchroPos;
                        go.transform.Find("Txt_Content").GetComponent<Text>().text = item.text;
                        //母球
                        go.layer = 9;
                        var RigidbodyA = go.GetComponent<Rigidbody2D>();
                        RigidbodyA.drag = dragForce;
                        mAllRigidbodyList.Add(RigidbodyA);
                        break;
                    case PolyPropType.CueBall:
                        Rigidbody_CueBall.drag = dragForce;
                        Rigidbody_CueBall.GetComponent<RectTransform>().anchoredPosition = item.anchroPos;
                        // The text has the form 'label|content' with one bracketed character. For
                        // 'a[b]c|xyz', polyName is 'b', the label becomes 'abc' and mCurContent
                        // becomes 'xyz'. With no '[', IndexOf returns -1 and the first character
                        // is taken.
                        var strArr = item.text.Split('|');
                        //识字内容
                        polyName = strArr[0].Substring(strArr[0].IndexOf("[") + 1, 1);
                        strArr[0] = strArr[0].Replace("[", "").Replace("]", "");
                        Rigidbody_CueBall.transform.Find("Txt_Content").GetComponent<Text>().text = strArr[0];
                        mCurContent = strArr[1];
                        // sharedMaterial is the physics material asset, so this bounciness also
                        // applies to every collider that shares it.
                        Rigidbody_CueBall.GetComponent<Collider2D>().sharedMaterial.bounciness = bounciness;
                        Ob_Trail = GameObject.Instantiate(Loader.LoadSync<GameObject>("Trail"), Rigidbody_CueBall.transform);
                        break;
                    case PolyPropType.Barrier:
                        // After splitting on '|', field 0 is the prefab name, 1 the move data, 2
                        // the rotation data and 3 the scale. Empty fields are skipped, so
                        // 'Wall||1,2,3,4,5' builds a rotating wall with no move.
                        var strList = item.text.Split('|');
                        //墙体
                        for (int i = 0; i < strList.Length; i++)
                        {
                            if (string.IsNullOrEmpty(strList[i])) continue;
                            switch (i)
                            {
                                case 0: //创建墙体
                                    go = GameObject.Instantiate(Loader.LoadSync<GameObject>(strList[0]), transform);
                                    go.GetComponentInChildren<Collider2D>().sharedMaterial.bounciness = wallBounciness;
                                    var rectTB = go.GetComponent<RectTransform>();
                                    rectTB.anchoredPosition = item.anchroPos;
                                    go.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, item.localEularAngleZ);
                                    mWallObjList.Add(go);
                                    break;
                                // Needs field 0 earlier in the same entry, because go must already
                                // be the wall. The five values are x, y, dirX, dirY and speed,
                                // parsed with the invariant culture so '.' is always the decimal
                                // mark.
                                case 1: //添加Move控制器
                                    var ctrlMove = go.AddComponent<PolyBarrierController>();
                                    var strListMove = strList[i].Split(',');
                                    //初始位置
                                    Vector2 m_pos = new Vector2(float.Parse(strListMove[0], CultureInfo.InvariantCulture), float.Parse(strListMove[1], CultureInfo.InvariantCulture));
                                    //移动方向
                                    Vector2 m_dir = new Vector2(float.Parse(strListMove[2], CultureInfo.InvariantCulture), float.Parse(strListMove[3], CultureInfo.InvariantCulture));
                                    //移动速度
                                    float m_speed = float.Parse(strListMove[4], CultureInfo.InvariantCulture);
                                    //创建墙体的时候，添加组件，赋值。
                                    ctrlMove.FnSetMove(m_pos, m_dir, m_speed);
                                    break;
                                // When both move and rotation are given, AddComponent adds a
                                // second PolyBarrierController. The values are centerX, centerY,
                                // radius, start angle and angular speed.
                                case 2: //添加Rotation控制器
                                    var ctrlRotation = go.AddComponent<PolyBarrierController>();
                                    var strListRotation = strList[i].Split(',');
                                    //中心点
                                    Vector2 r_center =
                                        new Vector2(float.Parse(strListRotation[0], CultureInfo.InvariantCulture), float.Parse(strListRotation[1], CultureInfo.InvariantCulture));
                                    //移动半径
                                    float r_radius = float.Parse(strListRotation[2], CultureInfo.InvariantCulture);
                                    //初始角度
                                    float r_angle = float.Parse(strListRotation[3], CultureInfo.InvariantCulture);
                                    //角速度
                                    float r_speed = float.Parse(strListRotation[4], CultureInfo.InvariantCulture);
                                    //创建墙体的时候，添加组件，赋值。
                                    ctrlRotation.FnSetRotation(r_center, r_radius, r_angle, r_speed);
                                    break;
                                case 3:
                                    //缩放
                                    var strListScale = strList[i].Split(',');
                                    // Only x and y come from config; z stays 1.
                                    Vector3 scale = new Vector3(float.Parse(strListScale[0], CultureInfo.InvariantCulture), float.Parse(strListScale[1], CultureInfo.InvariantCulture), 1.0f);
                                    go.transform.localScale = scale;
                                    break;
                            }
                        }
                        break;
                }
            });

            // Wraps every occurrence of polyName in each tracked ball's label, the cue ball
            // included, in a rich-text color tag.
            mAllRigidbodyList.ForEach((item) =>
            {
                var txt = item.transform.Find("Txt_Content").GetComponent<Text>();
                txt.text = txt.text.Replace(polyName, "<color=#fdff72>" + polyName + "</color>");
            });

            // Moving the cue ball and then the pull ring to the end of the sibling list draws them
            // over the spawned balls and walls.
            Rigidbody_CueBall.transform.SetAsLastSibling();
            Tr_VirsulPull.SetAsLastSibling();

            // A level with no matching ball cannot end by eating, so the problem is logged.
            if (mSameSubBallRigidbodyDic.Count == 0)
            {
                MyDebug.LogError($"当前关卡 {level} 没有与母球相同的对象，请检查!");
            }


            //音效处理
            mFBData = this.FnGetDataControl<FBDataControl>().FnGetDataById(level);
            GameLogic.Instance.Cls_AudioManager.AnsyLoadAudio(
                "Audio_CollisionBall", "Audio_CollisionBarrier","Audio_Eat",mFBData.CorrectPronunciation
            );
        }

        /// <summary>
        /// Plays the ball sound when the other object's parent is this transform, as it is for
        /// spawned balls, and the barrier sound otherwise.
        /// </summary>
        private void FnCueBallCollider(Collision2D collider)
        {
            //碰撞音效
            var audioName = collider.transform.parent == transform ? "Audio_CollisionBall" : "Audio_CollisionBarrier";
            GameLogic.Instance.Cls_AudioManager.FnPlayEffect(audioName);
        }

        /// <summary>
        /// Spawns the burst at the eaten ball's position and waits 0.5 s. It then shows a copy of
        /// the art-font with mCurContent, and after mWenZiStateTime scales that copy to 0 over 0.2
        /// s.
        /// </summary>
        private IEnumerator FnTriggerEffect(Vector3 pos)
        {
            var effect = GameObject.Instantiate(mPolyBoomEffect, transform);
            effect.transform.position = pos;
            yield return new WaitForSeconds(0.5f);

            //生成一个文字组件
            var eatEffect = GameObject.Instantiate(mArtFont, transform);
            eatEffect.transform.position = pos;
            //设置文字内容
            var subComponent = eatEffect.GetComponent<UICharArtFontBind>();
            subComponent.FnShowArtFont(mCurContent);
            eatEffect.SetActive(true);

            yield return new WaitForSeconds(mWenZiStateTime);
            eatEffect.transform.DOScale(0, 0.2f).onComplete = () => { effect.SetActive(false); };
        }

        private void FnCueBallTrigger(Collider2D collider)
        {
            // Ignores colliders that are not direct children of this item.
            if (collider.transform.parent != transform)
                return;
            var item = mSameSubBallRigidbodyDic.Find(x => x.gameObject == collider.gameObject);
            if (item != null)
            {
                GameLogic.Instance.Cls_AudioManager.FnPlayEffect("Audio_Eat");
                // The ball is removed from both lists before the effect starts, so Update and
                // pause no longer track it.
                item.SetActive(false);
                mSameSubBallRigidbodyDic.Remove(item);
                mAllRigidbodyList.Remove(item);
                StartCoroutine(FnTriggerEffect(item.transform.position));
                IsGameEnd = mSameSubBallRigidbodyDic.Count == 0;
                if (IsGameEnd)
                {
                    SendMsg(new PolyGameQMsg(true));
                }
                // The pronunciation plays on every eat unless the same clip is already playing.
                PlaySpellAudio();
            }
        }

        private void PlaySpellAudio()
        {
            if (mFBData == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(mFBData.CorrectPronunciation))
            {
                if (!GameLogic.Instance.Cls_AudioManager.FnAudioClipIsPlay(mFBData.CorrectPronunciation))
                {
                    GameLogic.Instance.Cls_AudioManager.FnPlayEffect(mFBData.CorrectPronunciation);
                }
            }
            else
            {
                MyDebug.Log($"关卡{LevelId}没有配置读音，请确认！");
            }
        }

        /// <summary>
        /// 执行发射
        /// </summary>
        /// <param name="v"></param>
        public void FnDoShoot(Vector2 v)
        {
            // The stop checking and the Icon collider enabled here are switched off again by
            // Update when every body has stopped.
            Tr_VirsulPull.SetActive(false);
            Rigidbody_CueBall.velocity = v;
            mIsColliderChecking = true;
            FnCueBallColliderActive(true);
            UIManager.Instance.HideUI<PolyphoneDottedUI>();
        }

        /// <summary>
        /// 执行母球变化
        /// </summary>
        public void FnDoCueBall(bool? isToNormal = null)
        {
            // Passing null kills both tweens and applies SetLocalIdentity to the icon. Passing
            // true scales it back to one, and passing false squashes it to (0.8, 1.5, 1), each
            // over 0.1 s.
            if (isToNormal == null)
            {
                if (mCueballTweenerToSmall != null)
                {
                    mCueballTweenerToSmall.Kill();
                    mCueballTweenerToSmall = null;
                }

                if (mCueballTweenerToNormal != null)
                {
                    mCueballTweenerToNormal.Kill();
                    mCueballTweenerToNormal = null;
                }

                Tr_IconCueBall.SetLocalIdentity();
            }
            else if (isToNormal.Value)
            {
                if (mCueballTweenerToSmall != null)
                {
                    mCueballTweenerToSmall.Kill();
                    mCueballTweenerToSmall = null;
                }

                // A tween already running in the requested direction is left alone rather than
                // restarted.
                if (mCueballTweenerToNormal == null)
                {
                    mCueballTweenerToNormal= Tr_IconCueBall.DOScale( Vector3.one, 0.1f);
                }
            }
            else
            {
                if (mCueballTweenerToNormal != null)
                {
                    mCueballTweenerToNormal.Kill();
                    mCueballTweenerToNormal = null;
                }

                if (mCueballTweenerToSmall == null)
                {
                    mCueballTweenerToSmall= Tr_IconCueBall.DOScale( new Vector3(0.8f, 1.5f, 1.0f), 0.1f);
                }
            }
        }

        public void FnDispPull(float radio, Vector2 velocity)
        {
            // A ratio of 0 hides the dotted preview and the ring, with no other changes.
            if (radio == 0.0f)
            {
                UIManager.Instance.HideUI<PolyphoneDottedUI>();
                Tr_VirsulPull.SetActive(false);
                return;
            }

            Tr_PlayerTip.SetActive(false);

            // Turns the ring to point opposite the velocity. For (1,0) the angle is 0, dir is 1
            // and the result is 180. For (0,1) the angle is 90, dir is -1 and the result is -90.
            float angle = Vector2.Angle(Vector2.right, velocity);
            int dir = velocity.y > 0 ? -1 : 1;
            angle = (180f - angle) * dir;
            Tr_VirsulPull.SetLocalRotationZ(angle);
            Tr_IconCueBall.SetLocalEulerAngle(new Vector3(0, 0, angle - 90.0f));

            Tr_VirsulPull.position = Rigidbody_CueBall.transform.position;
            Tr_VirsulPull.SetActive(true);

            const float Max = 260.0f;
            const float Min = 40.0f;
            // Maps the ratio 0..1 to a width of 40..260; a ratio of 0.5 gives 150.
            float w = (Max - Min) * radio + Min;

            RectTransform statge1 = Tr_VirsulPull.Find("Step1") as RectTransform;
            RectTransform statge2 = Tr_VirsulPull.Find("Step2") as RectTransform;
            RectTransform statge3 = Tr_VirsulPull.Find("Step3") as RectTransform;

            // Only one stage is visible at a time: width below 100 uses Step1, below 160 uses
            // Step2, and above that Step3 with 20.5 extra. For example, 260 gives 280.5.
            if (w < 100.0f)
            {
                statge1.localScale = Vector3.one;
                statge2.localScale = Vector3.zero;
                statge3.localScale = Vector3.zero;
                statge1.sizeDelta = new Vector2(w, statge1.sizeDelta.y);
            }
            else if (w < 160.0f)
            {
                statge1.localScale = Vector3.zero;
                statge2.localScale = Vector3.one;
                statge3.localScale = Vector3.zero;
                statge2.sizeDelta = new Vector2(w, statge2.sizeDelta.y);
            }
            else
            {
                statge1.localScale = Vector3.zero;
                statge2.localScale = Vector3.zero;
                statge3.localScale = Vector3.one;
                statge3.sizeDelta = new Vector2(w + 20.5f, statge3.sizeDelta.y);
            }

            // The dotted preview receives the cue ball and the reversed drag vector.
            var data = new PolyphoneDottedUIData() { DemonstrateObject = Rigidbody_CueBall, Dir = -velocity };
            UIManager.Instance.OpenUI<PolyphoneDottedUI>(data: data);
        }

        protected T FnGetDataControl<T>() where T : DataControlBase
        {
            return GameLogic.Instance.Cls_DataControlMgr.FnGetDataControl<T>();
        }

        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            // Releases the resources loaded in FnInit and closes the dotted preview that
            // FnDispPull may have opened.
            Loader.Recycle2Cache();
            UIManager.Instance.CloseUI<PolyphoneDottedUI>();
        }

        public void Clear()
        {
            Tr_VirsulPull = null;
            Rigidbody_CueBall = null;
            Tr_PlayerTip = null;
        }
    }
}
