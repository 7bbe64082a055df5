// Stand-in for Unity's player loop and scene: the host's handle on the engine (frames, time, reset, application events).
//
// How a host uses it:
//     Engine.Reset(persistentFolder);            // a clean engine: no objects, time 0, PlayerPrefs from that folder
//     var root = new GameObject("Main");         // build the scene: Awake/OnEnable run at once
//     root.AddComponent<GameLogic>();
//     Engine.Run(2f);                            // run 2 s of game time (frames of 1/60 s); or Engine.Frame() for one
//     Engine.ApplicationPause(true);             // OnApplicationPause(true) to the scripts; false to come back
//     Engine.ApplicationQuit();                  // OnApplicationQuit to the scripts
// Subsystems hook the loop through FixedStepped (physics), FrameUpdated (tweens), EndOfFrame (UI rebuilds)
// and clear their static state on Resetting. Engine.SceneObjects lists the root objects of the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameLength = 1f / 60f;
        private const double MaxFixedPerFrame = 1.0 / 3.0;

        private static readonly List<Transform> s_Roots = new List<Transform>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static double s_FixedAccumulator;

        public static event Action Resetting;
        public static event Action<float> FixedStepped;
        public static event Action FrameUpdated;
        public static event Action EndOfFrame;

        public static bool InternetReachable { get; set; } = DefaultReachable();

        private static bool DefaultReachable()
        {
            return Environment.GetEnvironmentVariable("UNITY_OFFLINE") != "1";
        }

        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                List<GameObject> list = new List<GameObject>();
                foreach (Transform t in s_Roots)
                {
                    list.Add(t.m_GameObject);
                }
                return list;
            }
        }

        public static void Reset(string persistentDataPath = null)
        {
            // OnDestroy handlers may build new objects; those go too (a few rounds at most).
            for (int round = 0; round < 5 && s_Roots.Count > 0; round++)
            {
                foreach (Transform root in s_Roots.ToArray())
                {
                    Lifecycle.DestroyNow(root.m_GameObject);
                }
            }
            s_Roots.Clear();
            s_PendingDestroy.Clear();
            s_FixedAccumulator = 0;
            Coroutines.Reset();
            Lifecycle.Reset();
            Time.Reset();
            InternetReachable = DefaultReachable();
            Application.Reset(persistentDataPath);
            Screen.Reset();
            Input.Reset();
            Debug.Reset();
            PlayerPrefs.Reload();
            LayerMask.Reset();
            Resources.Reset();
            Raise(Resetting);
        }

        public static void Frame()
        {
            float unscaled = FrameLength;
            float scaled = unscaled * Time.timeScale;
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = unscaled;
            Time.s_DeltaTime = scaled;
            Time.s_UnscaledTime += unscaled;
            Time.s_Time += scaled;

            // What the host's input destroyed between frames is gone before physics and scripts run.
            ProcessDestroys();
            Lifecycle.RunStarts();
            double step = Time.fixedDeltaTime;
            s_FixedAccumulator = Math.Min(s_FixedAccumulator + scaled, MaxFixedPerFrame);
            while (s_FixedAccumulator >= step - 1e-9)
            {
                s_FixedAccumulator -= step;
                Time.s_FixedTime += step;
                Time.s_InFixedStep = true;
                try
                {
                    Lifecycle.Broadcast("FixedUpdate");
                    Action<float> fixedStepped = FixedStepped;
                    if (fixedStepped != null)
                    {
                        foreach (Action<float> handler in fixedStepped.GetInvocationList())
                        {
                            try
                            {
                                handler((float)step);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            Lifecycle.RunStarts();
            Lifecycle.Broadcast("Update");
            Coroutines.Step();
            Raise(FrameUpdated);
            Lifecycle.Broadcast("LateUpdate");
            Lifecycle.Broadcast("OnGUI");
            Raise(EndOfFrame);
            Coroutines.StepEndOfFrame();
            ProcessDestroys();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameLength - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void ApplicationPause(bool paused)
        {
            Lifecycle.BroadcastApplication("OnApplicationPause", new object[] { paused });
        }

        public static void ApplicationQuit()
        {
            Lifecycle.BroadcastApplication("OnApplicationQuit", null);
        }

        private static void Raise(Action action)
        {
            if (action == null)
            {
                return;
            }
            foreach (Action handler in action.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            s_PendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    Lifecycle.DestroyNow(obj);
                }
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (go.m_IsTemplate || go.m_Destroyed || s_Roots.IndexOfRef(go.m_Transform) >= 0)
            {
                return;
            }
            s_Roots.Add(go.m_Transform);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.RemoveRef(go.m_Transform);
        }

        // The sibling list of a root object: the scene's roots (a copy for templates, which have no scene).
        internal static List<Transform> RootTransforms(GameObject go)
        {
            if (go.m_IsTemplate)
            {
                return new List<Transform> { go.m_Transform };
            }
            return s_Roots;
        }

        internal static void ReplaceRoot(Transform old, Transform replacement)
        {
            int index = s_Roots.IndexOfRef(old);
            if (index >= 0)
            {
                s_Roots[index] = replacement;
            }
        }

        // Every object in the scene, each root followed by its descendants.
        internal static List<GameObject> AllSceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (Transform root in s_Roots.ToArray())
            {
                Collect(root, all);
            }
            return all;
        }

        private static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children)
            {
                Collect(child, all);
            }
        }
    }
}
