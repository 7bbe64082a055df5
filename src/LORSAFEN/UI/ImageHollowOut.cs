/*
 * UI Image that cuts a rectangular hole matching another RectTransform. FnSetHollowOut writes that
 * rectangle, converted into this image's local space, to the material's _RectHollowOut vector and
 * keeps its screen-space corners. When raycast filtering is on, a click inside those corners
 * reports a miss on this image, so it passes to whatever lies below; elsewhere the Image's usual
 * test decides.
 */
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;
using LORSAFEN.Util;
using QFramework;
using UniRx;
using UnityEngine.EventSystems;

namespace LORSAFEN.UI
{
    public class ImageHollowOut : Image
    {
        private bool isRaycastFilterEnable = false;
        private Vector2 leftDownPos;
        private Vector2 rightUpPos;

        /// <summary>
        /// Set in Awake, which must run before FnSetHollowOut.
        /// </summary>
        private RectTransform selfRect;

        protected override void Awake()
        {
            selfRect = GetComponent<RectTransform>();
        }

        public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // With filtering off, every point counts as a hit and the base test is not consulted.
            if (!isRaycastFilterEnable)
            {
                return true;
            }

            // Comparisons are strict, so points on the hole's edge still hit; after a null
            // rectangle both corners are zero and nothing passes through.
            if (sp.x > leftDownPos.x &&
                sp.y > leftDownPos.y &&
                sp.x < rightUpPos.x &&
                sp.y < rightUpPos.y)
            {
                Debug.Log("点击事件透过区域");
                return false;
            }

            return base.IsRaycastLocationValid(sp, eventCamera);
        }

        /// <summary>
        /// 设置镂空区域
        /// </summary>
        public Image FnSetHollowOut(RectTransform hollowOutRect, bool isRaycastEnable)
        {
            if (hollowOutRect != null)
            {
                // Indices 0 and 2 are used as the bottom-left and top-right corners.
                Vector3[] fourBorderPos = hollowOutRect.GetWorldCorners();
                // The flag is only updated when a rectangle is given; the null branch keeps the
                // earlier flag.
                isRaycastFilterEnable = isRaycastEnable;

                Vector2 workPos = fourBorderPos[0].WorldLocalInRect(selfRect, UIManager.Instance.UICamera); //左下角坐标
                Vector2 workPos2 = fourBorderPos[2].WorldLocalInRect(selfRect, UIManager.Instance.UICamera); //右上角坐标
                material.SetVector("_RectHollowOut", new Vector4(workPos.x, workPos.y, workPos2.x, workPos2.y));

                leftDownPos = fourBorderPos[0].WorldScreenPos(UIManager.Instance.UICamera);
                rightUpPos = fourBorderPos[2].WorldScreenPos(UIManager.Instance.UICamera);
            }
            else
            {
                leftDownPos = Vector2.zero;
                rightUpPos = Vector2.zero;
                material.SetVector("_RectHollowOut", new Vector4(0, 0, 0, 0));
            }

            return this;
        }
    }
}
