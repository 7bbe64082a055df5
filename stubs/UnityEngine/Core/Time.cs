// Stand-in for UnityEngine's Time: frame and fixed-step clocks driven by Engine.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static bool s_InFixedStep;
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        /// <summary>
        /// Advances only as frames are run, not with wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        /// <summary>
        /// Read-only here; Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
