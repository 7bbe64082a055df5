// Stand-in for UnityEngine's GameObject: components, activation, layer and tag, scene membership and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsTemplate;
        private int m_Layer;
        private string m_Tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            SetTransform(rect ? new RectTransform() : new Transform());
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    CreateComponent(type);
                }
            }
            Engine.AddRoot(this);
            Lifecycle.Activate(this);
        }

        // An object built by the engine itself (templates, clones): no scene, no lifecycle until the caller says.
        internal GameObject(string name, bool template, bool rect)
        {
            this.name = name;
            m_IsTemplate = template;
            SetTransform(rect ? new RectTransform() : new Transform());
        }

        private void SetTransform(Transform t)
        {
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
        }

        internal bool IsLive
        {
            get { return !m_IsTemplate && !m_Destroyed; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error
            // for any other value.
            set { m_Layer = value; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is accepted in this stub, whereas Unity rejects a tag that is
            // not defined in the project's tag list.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison, so an undefined tag simply gives false, where
            // Unity reports an error for it.
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_Destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (IsLive && was != now)
            {
                if (now)
                {
                    Lifecycle.Activate(this);
                }
                else
                {
                    Lifecycle.Deactivate(this);
                }
            }
        }

        internal Component CreateComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return m_Transform;
            }
            if (type == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    rect.m_GameObject = this;
                    m_Transform.MoveStateTo(rect);
                    m_Components[m_Components.IndexOfRef(m_Transform)] = rect;
                    m_Transform = rect;
                }
                return m_Transform;
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Attributes such as RequireComponent are not looked at here, unlike Unity, which adds
            // the required components along with the new one.
            Component component = CreateComponent(componentType);
            if (IsLive && activeInHierarchy && !(component is Transform))
            {
                Lifecycle.AwakeAndEnable(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            CollectOwn(list);
            return list.ToArray();
        }

        private void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            go.CollectOwn(list);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectInChildren(child.m_GameObject, includeInactive, list);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag just gives null in this stub, unlike Unity, which throws for a tag
            // that is not defined.
            foreach (GameObject go in Engine.AllSceneObjects())
            {
                if (go.activeInHierarchy && go.CompareTag(tag))
                {
                    return go;
                }
            }
            return null;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (m_Destroyed || !activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = Lifecycle.FindMessage(c.GetType(), methodName, value);
                if (method == null)
                {
                    continue;
                }
                received = true;
                object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
                Lifecycle.Call(c, method, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
