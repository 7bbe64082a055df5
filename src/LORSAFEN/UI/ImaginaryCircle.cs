/*
 * Image that draws copies of its own quad around a circle to form a dashed ring. OnPopulateMesh
 * lets the base Image build its vertices and then clears the mesh. For each index from 1 to
 * copyNum, GetVectorDistributeInCycle computes that copy's angle and its position on a circle of
 * radius Radius starting at StartDegree, and CopyCycleVertex turns the original vertices to face
 * that direction and shifts them there. Copies whose angle passes IntervalDegree are skipped, so
 * the ring can be partial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LORSAFEN.Extension;

namespace LORSAFEN.UI
{
    public class ImaginaryCircle : Image
    {
        /// <summary>
        /// 半径
        /// </summary>
        [Header("半径")]
        [Range(0f ,100)]
        public float Radius = 5;

        /// <summary>
        /// 总显示的角度范围
        /// </summary>
        [Header("总显示的角度范围")]
        [Range(0, 360)]
        public float IntervalDegree = 360f;

        /// <summary>
        /// 虚线部分数量,数量越多虚线越多
        /// </summary>
        [Header("虚线部分数量")]
        [Range(1, 100)]
        public int CopyNum = 10;

        /// <summary>
        /// 起始位置的角度
        /// </summary>
        [Header("起始位置的角度")]
        [Range(0, 360)]
        public float StartDegree = 0;

        /// <summary>
        /// 起始位置
        /// </summary>
        private Vector3 StartPos = Vector3.zero;

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Negative inspector values are clamped to 0 and written back into the fields.
            StartDegree = Mathf.Max(0, StartDegree);
            // StartDegree is passed in radians; the vector has length Radius.
            StartPos = new Vector3(Radius, 0, 0).RotationZ(StartDegree * Mathf.Deg2Rad); //计算起始的位置向量
            IntervalDegree = Mathf.Max(0, IntervalDegree); //计算范围弧度

            // Keeps the segment count at 1 or more, so the angle step never divides by zero.
            int copyNum = Mathf.Max(1, CopyNum); //计算段落个数

            //顶点渲染部分
            base.OnPopulateMesh(toFill);

            //获取Image顶点缓存
            List<UIVertex> workVertexList = new List<UIVertex>();
            toFill.GetUIVertexStream(workVertexList);

            // The base quad is not drawn in its own place; only the copies are added back.
            toFill.Clear();
            List<UIVertex> total = new List<UIVertex>();
            OffsetData offsetData = new OffsetData();
            // Starting at 1 puts the first copy one step past the start and the last copy a full
            // turn round, back on it. With copyNum 4 the angles are 90, 180, 270 and 360 degrees;
            // an IntervalDegree of 180 keeps only the first two.
            for (int i = 1; i <= copyNum; i++)
            {
                if (GetVectorDistributeInCycle(offsetData, copyNum, i))
                {
                    CopyCycleVertex(workVertexList, total, offsetData);
                }
            }
            toFill.AddUIVertexTriangleStream(total);
        }

        /// <summary>
        /// 获取CopyCount在圆周内，均匀分布的偏移量,如果已经大于角度Degree，返回false,反之返回true
        /// </summary>
        private bool GetVectorDistributeInCycle(OffsetData offsetData, int segment, int index)
        {
            // Indices below 1 are raised to 1.
            index = Mathf.Max(1, index);

            //求index所在圆周的弧度
            float workDegree = Mathf.PI * 2 / segment * index;

            //构建以起始点为基础的出口向量
            offsetData.towards = StartPos.RotationZ(workDegree);
            //弧度
            offsetData.offsetRadian = workDegree;

            //超出总角度范围的废弃
            if (workDegree * Mathf.Rad2Deg <= IntervalDegree)
            {
                // The test uses <=, so a copy exactly on the IntervalDegree limit is kept.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 复制环状结构，该部分代码使用向量的原因：可以求出平面上的两个向量所成的夹角，而3Dimension角度运算有无限类解
        /// </summary>
        private void CopyCycleVertex(List<UIVertex> resouce, List<UIVertex> outVertexList, OffsetData offset)
        {
            //（偏移）
            Vector3 dir = resouce[1].position - resouce[0].position;

            //求两个向量之间的弧度
            // 这里用的叉乘，求出是正数还是负数，以标准向右的为目标
            int offsetFlag = Vector3.Cross(dir, offset.towards).z > 0 ? 1 : -1;

            //旋转弧度
            float rotationRadian = Vector3.Angle(dir, offset.towards) * Mathf.Deg2Rad * offsetFlag;
            List<Vector3> workPosList = new List<Vector3>();

            //旋转顶点
            for (int i = 0; i < resouce.Count; i++)
            {
                Vector3 workPos = resouce[i].position;
                // Each vertex is rotated about the mesh origin before being offset by the copy's
                // position.
                workPos = workPos.RotationZ(rotationRadian);
                workPosList.Add(workPos);
            }

            //组成新的顶点对列表
            for (int i = 0; i < resouce.Count; i++)
            {
                // Only the position changes; color, UVs, normal and tangent are copied from the
                // original vertex.
                outVertexList.Add(new UIVertex
                {
                    position = new Vector3(workPosList[i].x + offset.towards.x,
                        workPosList[i].y + offset.towards.y,
                        workPosList[i].z),
                    normal = resouce[i].normal,
                    tangent = resouce[i].tangent,
                    color = resouce[i].color,
                    uv0 = resouce[i].uv0,
                    uv1 = resouce[i].uv1,
                    uv2 = resouce[i].uv2,
                    uv3 = resouce[i].uv3
                });
            }
        }

        //偏移数据结构
        public class OffsetData
        {
            //方向
            public Vector3 towards;
            //偏差的弧度
            public float offsetRadian;
        }
    }
}
