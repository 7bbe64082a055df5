// Stand-in for Unity's script lifecycle: Awake, OnEnable, Start, the update calls, OnDisable and OnDestroy found by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<Component> s_Live = new List<Component>();
        private static readonly List<Component> s_PendingStart = new List<Component>();

        internal static void Reset()
        {
            s_Live.Clear();
            s_PendingStart.Clear();
        }

        // The instance method of that name and parameter count, whatever its access, nearest the type first.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            MethodInfo found;
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out found))
                {
                    return found;
                }
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            lock (s_Methods)
            {
                s_Methods[key] = found;
            }
            return found;
        }

        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo one = FindMethod(type, name, 1);
            if (one != null)
            {
                Type p = one.GetParameters()[0].ParameterType;
                if (value == null ? !p.IsValueType : p.IsInstanceOfType(value))
                {
                    return one;
                }
            }
            return FindMethod(type, name, 0);
        }

        internal static void Call(Component c, MethodInfo method, object[] args)
        {
            try
            {
                object result = method.Invoke(c, args);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mono = c as MonoBehaviour;
                // Any message whose method returns an IEnumerator becomes a coroutine here, where
                // Unity refuses coroutines for messages such as Awake or Update and logs an error.
                if (routine != null && mono != null)
                {
                    Coroutines.Start(mono, routine, method.Name);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Send(Component c, string name)
        {
            MethodInfo method = FindMethod(c.GetType(), name, 0);
            if (method != null)
            {
                Call(c, method, null);
            }
        }

        // The object has become active in the hierarchy (or was created active): Awake and OnEnable down the tree.
        internal static void Activate(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.m_Destroyed && !(c is Transform))
                {
                    AwakeAndEnable(c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Activate(child.m_GameObject);
                }
            }
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                s_Live.Add(c);
                Send(c, "Awake");
            }
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (c.IsEnabledFlag && !c.m_EnableCalled)
            {
                Enable(c);
            }
        }

        internal static void Enable(Component c)
        {
            if (c.m_EnableCalled)
            {
                return;
            }
            c.m_EnableCalled = true;
            if (!c.m_Started && !c.m_StartQueued)
            {
                c.m_StartQueued = true;
                s_PendingStart.Add(c);
            }
            Send(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.m_EnableCalled)
            {
                return;
            }
            c.m_EnableCalled = false;
            Send(c, "OnDisable");
        }

        // The object has become inactive in the hierarchy: OnDisable down the tree, its coroutines end.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                Disable(c);
                if (c is MonoBehaviour)
                {
                    Coroutines.StopAll((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    Deactivate(child.m_GameObject);
                }
            }
        }

        internal static void RunStarts()
        {
            bool ran = true;
            while (ran && s_PendingStart.Count > 0)
            {
                ran = false;
                foreach (Component c in s_PendingStart.ToArray())
                {
                    if (c.m_Destroyed)
                    {
                        s_PendingStart.RemoveRef(c);
                        continue;
                    }
                    if (!c.m_EnableCalled)
                    {
                        continue;
                    }
                    s_PendingStart.RemoveRef(c);
                    c.m_StartQueued = false;
                    c.m_Started = true;
                    ran = true;
                    Send(c, "Start");
                }
            }
        }

        // Update, FixedUpdate, LateUpdate, OnGUI: to every started, enabled component of an active object.
        internal static void Broadcast(string name)
        {
            foreach (Component c in s_Live.ToArray())
            {
                if (c.m_Started && c.m_EnableCalled && !c.m_Destroyed)
                {
                    Send(c, name);
                }
            }
        }

        // OnApplicationPause / OnApplicationQuit: to the scripts of active objects.
        internal static void BroadcastApplication(string name, object[] args)
        {
            foreach (Component c in s_Live.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour) || !c.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo method = FindMethod(c.GetType(), name, args == null ? 0 : args.Length);
                if (method != null)
                {
                    Call(c, method, args);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component component = obj as Component;
            if (component == null)
            {
                obj.m_Destroyed = true;
                return;
            }
            if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                component.m_DestroyQueued = false;
                return;
            }
            DestroyComponent(component);
        }

        private static void DestroyComponent(Component c)
        {
            Disable(c);
            if (c is MonoBehaviour)
            {
                Coroutines.StopAll((MonoBehaviour)c);
            }
            if (c.m_Awoken)
            {
                Send(c, "OnDestroy");
            }
            c.m_Destroyed = true;
            s_Live.RemoveRef(c);
            s_PendingStart.RemoveRef(c);
            if (!ReferenceEquals(c.m_GameObject, null))
            {
                c.m_GameObject.m_Components.RemoveRef(c);
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.IsLive && go.activeInHierarchy)
            {
                Deactivate(go);
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.RemoveRef(t);
                t.m_Parent = null;
            }
            Engine.RemoveRoot(go);
            DestroyTree(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DestroyTree(child.m_GameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Transform)
                {
                    continue;
                }
                if (c is MonoBehaviour)
                {
                    Coroutines.StopAll((MonoBehaviour)c);
                }
                if (c.m_Awoken && !c.m_Destroyed)
                {
                    Send(c, "OnDestroy");
                }
                c.m_Destroyed = true;
                s_Live.RemoveRef(c);
                s_PendingStart.RemoveRef(c);
            }
            go.m_Transform.m_Destroyed = true;
            go.m_Destroyed = true;
        }
    }
}
