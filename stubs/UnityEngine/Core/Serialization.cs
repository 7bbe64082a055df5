// Stand-in for Unity's rule of which fields are serialized: public and not [NonSerialized], or [SerializeField]; base classes' fields first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            // The field's type is not checked here, so a public Dictionary, or a class without
            // [Serializable], counts as serialized; Unity skips both.
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        // The serialized fields of a type and its bases, stopping at the engine's own base classes.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                FieldInfo[] cached;
                if (s_Fields.TryGetValue(type, out cached))
                {
                    return cached;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (IsSerialized(f) || (IsEngineType(t) && IsEngineState(f)))
                        {
                            fields.Add(f);
                        }
                    }
                }
                cached = fields.ToArray();
                s_Fields[type] = cached;
                return cached;
            }
        }

        internal static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // Built-in engine components (UnityEngine namespaces of this library) keep all their state,
        // as Unity's own components serialize theirs; runtime-only fields there are marked [NonSerialized].
        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && t.Namespace != null
                && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.", StringComparison.Ordinal));
        }

        private static bool IsEngineState(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            Type type = f.FieldType;
            if (type.IsArray)
            {
                type = type.GetElementType();
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                type = type.GetGenericArguments()[0];
            }
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type);
        }
    }
}
