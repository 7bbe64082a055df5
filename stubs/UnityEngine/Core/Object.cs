// Stand-in for UnityEngine's Object: names, cloning with Instantiate, Destroy at the end of the frame, destroyed equals null.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            get
            {
                Component component = this as Component;
                if (component != null && !ReferenceEquals(component.m_GameObject, null))
                {
                    return component.m_GameObject.name;
                }
                return m_Name;
            }
            set
            {
                Component component = this as Component;
                if (component != null && !ReferenceEquals(component.m_GameObject, null))
                {
                    component.m_GameObject.name = value;
                    return;
                }
                m_Name = value ?? "";
            }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, true, position, rotation);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_DestroyQueued)
            {
                return;
            }
            obj.m_DestroyQueued = true;
            Engine.QueueDestroy(obj);
        }

        // One scene that is never unloaded: every object already stays.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add(go as T);
                }
                foreach (Component c in go.m_Components)
                {
                    T t = c as T;
                    if (t != null && !c.m_Destroyed)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
