// Stand-in for UnityEngine's Transform: hierarchy and local/world placement, plain math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        // When AddComponent<RectTransform> replaces a plain Transform.
        internal void MoveStateTo(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
            other.m_Parent = m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOfRef(this)] = other;
            }
            else
            {
                Engine.ReplaceRoot(this, other);
            }
            foreach (Transform child in m_Children)
            {
                child.m_Parent = other;
                other.m_Children.Add(child);
            }
            m_Children.Clear();
            m_Parent = null;
            m_Destroyed = true;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// Unlike Unity, sends no OnBeforeTransformParentChanged, OnTransformParentChanged or
        /// OnTransformChildrenChanged messages; only activation changes are run.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a Transform a child of itself or of its own descendant.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            GameObject go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            if (m_Parent != null)
            {
                m_Parent.m_Children.RemoveRef(this);
            }
            else
            {
                Engine.RemoveRoot(go);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            else
            {
                Engine.AddRoot(go);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            bool nowActive = go.activeInHierarchy;
            if (go.IsLive && wasActive != nowActive)
            {
                if (nowActive)
                {
                    Lifecycle.Activate(go);
                }
                else
                {
                    Lifecycle.Deactivate(go);
                }
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        private List<Transform> Siblings()
        {
            return m_Parent != null ? m_Parent.m_Children : Engine.RootTransforms(m_GameObject);
        }

        public int GetSiblingIndex()
        {
            return Siblings().IndexOfRef(this);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            if (siblings.RemoveRef(this))
            {
                index = Math.Max(0, Math.Min(index, siblings.Count));
                siblings.Insert(index, this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Rotation.Multiply(m_Parent.rotation, m_LocalRotation); }
            set { m_LocalRotation = m_Parent == null ? value : Rotation.Multiply(Rotation.Inverse(m_Parent.rotation), value); }
        }

        public Vector3 localEulerAngles
        {
            get { return Rotation.ToEuler(m_LocalRotation); }
            set { m_LocalRotation = Rotation.FromEuler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return Rotation.ToEuler(rotation); }
            set { rotation = Rotation.FromEuler(value); }
        }

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotations, whereas Unity derives
        /// lossyScale from the world matrix, so the two differ under rotated parents with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                if (m_Parent == null)
                {
                    return m_LocalScale;
                }
                Vector3 p = m_Parent.lossyScale;
                return new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
            Vector3 rotated = Rotation.Rotate(m_LocalRotation, scaled);
            Vector3 local = new Vector3(rotated.x + m_LocalPosition.x, rotated.y + m_LocalPosition.y, rotated.z + m_LocalPosition.z);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
            Vector3 moved = new Vector3(inParent.x - m_LocalPosition.x, inParent.y - m_LocalPosition.y, inParent.z - m_LocalPosition.z);
            Vector3 rotated = Rotation.Rotate(Rotation.Inverse(m_LocalRotation), moved);
            return new Vector3(Div(rotated.x, m_LocalScale.x), Div(rotated.y, m_LocalScale.y), Div(rotated.z, m_LocalScale.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    // Quaternion arithmetic the transforms need (Unity's conventions: Euler angles in degrees, applied Z, then X, then Y).
    internal static class Rotation
    {
        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f)
            {
                return new Quaternion(0f, 0f, 0f, 1f);
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        internal static Quaternion FromEuler(Vector3 degrees)
        {
            double k = Math.PI / 360.0;
            Quaternion qx = new Quaternion((float)Math.Sin(degrees.x * k), 0f, 0f, (float)Math.Cos(degrees.x * k));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(degrees.y * k), 0f, (float)Math.Cos(degrees.y * k));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(degrees.z * k), (float)Math.Cos(degrees.z * k));
            return Multiply(Multiply(qy, qx), qz);
        }

        internal static Vector3 ToEuler(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double m12 = 2 * (y * z - w * x);
            double ex, ey, ez;
            if (Math.Abs(m12) < 0.999999)
            {
                ex = Math.Asin(-m12);
                ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            }
            else
            {
                ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                ez = 0;
            }
            return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
        }

        private static float Degrees(double radians)
        {
            double d = radians * 180.0 / Math.PI;
            d %= 360.0;
            if (d < 0)
            {
                d += 360.0;
            }
            if (d >= 359.9999)
            {
                d = 0;
            }
            return (float)Math.Round(d, 4);
        }
    }
}
