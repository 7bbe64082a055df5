// Stand-in for UnityEngine's Screen: a 750x1334 portrait screen unless the host sets another size or safe area.
namespace UnityEngine
{
    public static class Screen
    {
        private static Rect? s_SafeArea;

        /// <summary>
        /// Settable here, as is safeArea; in Unity both are read-only and report the real device
        /// screen.
        /// </summary>
        public static int width { get; set; } = 750;

        public static int height { get; set; } = 1334;

        public static int sleepTimeout { get; set; } = -2;

        public static Rect safeArea
        {
            get { return s_SafeArea ?? new Rect(0f, 0f, width, height); }
            set { s_SafeArea = value; }
        }

        internal static void Reset()
        {
            width = 750;
            height = 1334;
            sleepTimeout = -2;
            s_SafeArea = null;
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        internal static void Reset()
        {
            multiTouchEnabled = true;
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
