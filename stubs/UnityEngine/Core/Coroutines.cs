// Stand-in for UnityEngine's coroutine scheduling and yield instructions: null, WaitForSeconds, WaitForEndOfFrame, nested routines, custom and async waits.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Finished;
        internal int m_ReadyFrame;
        internal double m_WaitUntil = -1;
        internal bool m_AtEndOfFrame;
        internal Coroutine m_WaitingOn;
        internal Coroutine m_Nested;
        internal CustomYieldInstruction m_Custom;
        internal AsyncOperation m_Async;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_All = new List<Coroutine>();

        /// <summary>
        /// Not part of Unity's API: every pending coroutine is marked finished and dropped.
        /// </summary>
        internal static void Reset()
        {
            foreach (Coroutine c in s_All)
            {
                c.m_Finished = true;
            }
            s_All.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (ReferenceEquals(owner.m_GameObject, null) || !owner.m_GameObject.IsLive || !owner.m_GameObject.activeInHierarchy)
            {
                string objName = ReferenceEquals(owner.m_GameObject, null) ? owner.GetType().Name : owner.m_GameObject.name;
                Debug.LogError("Coroutine couldn't be started because the the game object '" + objName + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = methodName;
            s_All.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            if (c.m_Finished)
            {
                return;
            }
            c.m_WaitUntil = -1;
            c.m_Custom = null;
            c.m_Async = null;
            c.m_WaitingOn = null;
            c.m_AtEndOfFrame = false;
            bool more;
            try
            {
                more = c.m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.m_Finished)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            Wait(c, c.m_Routine.Current);
        }

        private static void Wait(Coroutine c, object yielded)
        {
            c.m_ReadyFrame = Time.frameCount + 1;
            if (yielded is WaitForSeconds)
            {
                c.m_WaitUntil = Time.s_Time + ((WaitForSeconds)yielded).m_Seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                c.m_AtEndOfFrame = true;
            }
            else if (yielded is Coroutine)
            {
                Coroutine other = (Coroutine)yielded;
                if (!other.m_Finished)
                {
                    c.m_WaitingOn = other;
                    other.m_Waiters.Add(c);
                }
            }
            else if (yielded is CustomYieldInstruction)
            {
                c.m_Custom = (CustomYieldInstruction)yielded;
            }
            else if (yielded is AsyncOperation)
            {
                c.m_Async = (AsyncOperation)yielded;
            }
            else if (yielded is IEnumerator)
            {
                Coroutine nested = new Coroutine();
                nested.m_Owner = c.m_Owner;
                nested.m_Routine = (IEnumerator)yielded;
                c.m_Nested = nested;
                s_All.Add(nested);
                c.m_WaitingOn = nested;
                nested.m_Waiters.Add(c);
                Advance(nested);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_Finished = true;
            s_All.RemoveRef(c);
            Coroutine[] waiters = c.m_Waiters.ToArray();
            c.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.m_WaitingOn == c)
                {
                    w.m_WaitingOn = null;
                    if (w.m_Nested == c)
                    {
                        w.m_Nested = null;
                    }
                    Advance(w);
                }
            }
        }

        private static void Kill(Coroutine c)
        {
            if (c.m_Finished)
            {
                return;
            }
            c.m_Finished = true;
            s_All.RemoveRef(c);
            if (c.m_Nested != null)
            {
                Kill(c.m_Nested);
            }
        }

        /// <summary>
        /// Unity stops an object's coroutines as soon as it is deactivated. Here the check waits
        /// for the next step, so an object deactivated and activated again before then keeps its
        /// coroutines running. Disabling only the behaviour leaves them running, as in Unity.
        /// </summary>
        private static bool OwnerGone(Coroutine c)
        {
            GameObject go = c.m_Owner.m_GameObject;
            return c.m_Owner.m_Destroyed || ReferenceEquals(go, null) || go.m_Destroyed || !go.activeInHierarchy;
        }

        // The coroutine phase of a frame, after Update.
        internal static void Step()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Finished)
                {
                    continue;
                }
                if (OwnerGone(c))
                {
                    Kill(c);
                    continue;
                }
                if (c.m_WaitingOn != null || c.m_AtEndOfFrame || Time.frameCount < c.m_ReadyFrame)
                {
                    continue;
                }
                if (c.m_WaitUntil >= 0 && Time.s_Time < c.m_WaitUntil)
                {
                    continue;
                }
                if (c.m_Custom != null && c.m_Custom.keepWaiting)
                {
                    continue;
                }
                if (c.m_Async != null && !c.m_Async.isDone)
                {
                    continue;
                }
                Advance(c);
            }
        }

        // The end-of-frame phase: routines that yielded WaitForEndOfFrame.
        internal static void StepEndOfFrame()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Finished || !c.m_AtEndOfFrame)
                {
                    continue;
                }
                if (OwnerGone(c))
                {
                    Kill(c);
                    continue;
                }
                Advance(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator, string methodName)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (!ReferenceEquals(c.m_Owner, owner))
                {
                    continue;
                }
                if ((routine != null && c == routine) || (enumerator != null && c.m_Routine == enumerator)
                    || (methodName != null && c.m_MethodName == methodName))
                {
                    Kill(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    Kill(c);
                }
            }
        }
    }
}
