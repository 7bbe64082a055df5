using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace LORSAFEN.Extension
{
    /// <summary>
    /// Shortcuts on components, transforms, vectors, strings and collections used across the game.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Turns the component's object on or off and returns the component, so calls can chain.
        /// </summary>
        public static T SetActive<T>(this T self, bool active) where T : Component
        {
            self.gameObject.SetActive(active);
            return self;
        }

        /// <summary>
        /// True for a missing or destroyed component, or one whose object is not active in the
        /// hierarchy.
        /// </summary>
        public static bool IsNullOrInactive(this Component self)
        {
            return self == null || !self.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Parses an int; null, blank or bad text gives 0.
        /// </summary>
        public static int TryToIntOrZero(this string self)
        {
            int value;
            if (self != null && int.TryParse(self.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// Parses a float with '.' as the decimal point; null, blank or bad text gives 0.
        /// </summary>
        public static float TryToFloatOrZero(this string self)
        {
            float value;
            if (self != null && float.TryParse(self.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0f;
        }

        /// <summary>
        /// Local position zero, local rotation none, local scale one.
        /// </summary>
        public static T SetLocalIdentity<T>(this T self) where T : Component
        {
            Transform trans = self.transform;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;
            return self;
        }

        /// <summary>
        /// Puts the transform back at its parent's origin with no rotation and unit scale.
        /// </summary>
        public static Transform ResetAll(this Transform self)
        {
            self.localPosition = Vector3.zero;
            self.localRotation = Quaternion.identity;
            self.localScale = Vector3.one;
            return self;
        }

        /// <summary>
        /// Names a freshly made object and resets its placement.
        /// </summary>
        public static GameObject InitializeObj(this GameObject self, string name)
        {
            self.name = name;
            self.transform.ResetAll();
            return self;
        }

        /// <summary>
        /// Calls action with each item and its index, in order.
        /// </summary>
        public static void ForEach<T>(this IList<T> self, Action<int, T> action)
        {
            for (int i = 0; i < self.Count; i++)
            {
                action(i, self[i]);
            }
        }

        /// <summary>
        /// Calls action with each key and value.
        /// </summary>
        public static void ForEach<TKey, TValue>(this Dictionary<TKey, TValue> self, Action<TKey, TValue> action)
        {
            foreach (var pair in self)
            {
                action(pair.Key, pair.Value);
            }
        }

        public static RectTransform SetAnchoredPositionX(this RectTransform self, float x)
        {
            self.anchoredPosition = new Vector2(x, self.anchoredPosition.y);
            return self;
        }

        /// <summary>
        /// Sets the local rotation about z in degrees, keeping x and y.
        /// </summary>
        public static T SetLocalRotationZ<T>(this T self, float z) where T : Component
        {
            Vector3 euler = self.transform.localEulerAngles;
            self.transform.localEulerAngles = new Vector3(euler.x, euler.y, z);
            return self;
        }

        public static Transform SetLocalEulerAngle(this Transform self, Vector3 euler)
        {
            self.localEulerAngles = euler;
            return self;
        }

        /// <summary>
        /// Sets the local scale on x and y, keeping z.
        /// </summary>
        public static T SetLocalScaleXY<T>(this T self, float x, float y) where T : Component
        {
            Vector3 scale = self.transform.localScale;
            self.transform.localScale = new Vector3(x, y, scale.z);
            return self;
        }

        /// <summary>
        /// The object's component of type T, added when it has none.
        /// </summary>
        public static T GetComponentEnsure<T>(this GameObject self) where T : Component
        {
            T component = self.GetComponent<T>();
            if (component == null)
            {
                component = self.AddComponent<T>();
            }
            return component;
        }

        /// <summary>
        /// The vector turned about the z axis by radian (counter-clockwise for a positive value).
        /// </summary>
        public static Vector3 RotationZ(this Vector3 self, float radian)
        {
            float cos = Mathf.Cos(radian);
            float sin = Mathf.Sin(radian);
            return new Vector3(self.x * cos - self.y * sin, self.x * sin + self.y * cos, self.z);
        }

        /// <summary>
        /// The four world corners: bottom-left, top-left, top-right, bottom-right.
        /// </summary>
        public static Vector3[] GetWorldCorners(this RectTransform self)
        {
            Vector3[] corners = new Vector3[4];
            self.GetWorldCorners(corners);
            return corners;
        }

        /// <summary>
        /// A world point brought into rect's local plane (x, y). The UI camera looks along z, so the
        /// point seen through it lands on the rect where z is dropped.
        /// </summary>
        public static Vector2 WorldLocalInRect(this Vector3 self, RectTransform rect, Camera camera)
        {
            Vector3 local = rect.InverseTransformPoint(self);
            return new Vector2(local.x, local.y);
        }

        /// <summary>
        /// A world point in screen pixels of camera.
        /// </summary>
        public static Vector2 WorldScreenPos(this Vector3 self, Camera camera)
        {
            Vector3 screen = camera.WorldToScreenPoint(self);
            return new Vector2(screen.x, screen.y);
        }
    }
}
