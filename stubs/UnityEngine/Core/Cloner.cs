// Stand-in for Unity's Instantiate: clones a whole hierarchy, copies serialized fields and points references inside it at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Nested values past this depth are not copied, so the clone's field keeps what its new
        /// instance holds; Unity's serializer stops at ten levels instead.
        /// </summary>
        private const int MaxDepth = 8;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).m_GameObject;
            }
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.m_DestroyQueued = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
                }
            }

            Transform sourceTransform = source.m_Transform;
            Transform rootTransform = root.m_Transform;
            bool template = parent != null && parent.m_GameObject.m_IsTemplate;
            if (!template)
            {
                MarkLive(root);
            }
            if (parent != null)
            {
                rootTransform.m_Parent = parent;
                parent.m_Children.Add(rootTransform);
            }
            else
            {
                Engine.AddRoot(root);
            }
            if (placed)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }
            else if ((parent == null && sourceTransform.m_Parent != null) || (parent != null && worldPositionStays))
            {
                rootTransform.position = sourceTransform.position;
                rootTransform.rotation = sourceTransform.rotation;
                Vector3 scale = sourceTransform.lossyScale;
                Vector3 parentScale = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
                rootTransform.m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
            if (!template)
            {
                Lifecycle.Activate(root);
            }
            return map[original];
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static void MarkLive(GameObject go)
        {
            go.m_IsTemplate = false;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkLive(child.m_GameObject);
            }
        }

        // Objects, transforms and components of the tree, not yet in the scene; fields are copied afterwards.
        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.m_Transform;
            GameObject clone = new GameObject(source.name, true, st is RectTransform);
            Transform ct = clone.m_Transform;
            map[source] = clone;
            map[st] = ct;
            clone.m_ActiveSelf = source.m_ActiveSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform)
            {
                ((RectTransform)ct).CopyRectFrom((RectTransform)st);
            }
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component d = clone.CreateComponent(c.GetType());
                if (c is Behaviour)
                {
                    ((Behaviour)d).m_Enabled = ((Behaviour)c).m_Enabled;
                }
                map[c] = d;
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject childClone = CloneTree(child.m_GameObject, map);
                childClone.m_Transform.m_Parent = ct;
                ct.m_Children.Add(childClone.m_Transform);
            }
            return clone;
        }

        internal static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in Serialization.Fields(type))
            {
                bool copied;
                object value = CopyValue(field.GetValue(source), map, depth, out copied);
                if (copied)
                {
                    field.SetValue(target, value);
                }
            }
        }

        // A serialized value for the clone: engine objects remapped into the clone, arrays and lists
        // rebuilt, [Serializable] classes copied field by field; anything else is not copied.
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, out bool copied)
        {
            copied = true;
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            // Any struct is copied whole with all its fields, while Unity copies only serializable
            // structs and only their serialized fields.
            if (type.IsValueType || type == typeof(string))
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                copied = false;
                return null;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    bool ok;
                    object element = CopyValue(array.GetValue(i), map, depth + 1, out ok);
                    if (!ok)
                    {
                        copied = false;
                        return null;
                    }
                    result.SetValue(element, i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    bool ok;
                    object element = CopyValue(item, map, depth + 1, out ok);
                    if (!ok)
                    {
                        copied = false;
                        return null;
                    }
                    list.Add(element);
                }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, instance, type, map, depth + 1);
                return instance;
            }
            copied = false;
            return null;
        }
    }
}
