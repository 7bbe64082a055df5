// Stand-in for UnityEngine's immediate-mode GUI: buttons answer the host's GUI clicks; text and scroll positions are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        private static readonly HashSet<string> s_Pending = new HashSet<string>();
        private static bool s_Hooked;

        // True when the host clicked this label since the last OnGUI pass.
        public static bool Button(Rect position, string text)
        {
            return text != null && s_Pending.Contains(text);
        }

        // Nobody types here: the text comes back as it was given.
        public static string TextArea(Rect position, string text)
        {
            return text;
        }

        // The scroll position stays within the view's extent beyond the visible area.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            float maxX = Mathf.Max(0f, viewRect.width - position.width);
            float maxY = Mathf.Max(0f, viewRect.height - position.height);
            return new Vector2(Mathf.Clamp(scrollPosition.x, 0f, maxX), Mathf.Clamp(scrollPosition.y, 0f, maxY));
        }

        public static void EndScrollView()
        {
        }

        internal static void QueueClick(string label)
        {
            Hook();
            s_Pending.Add(label);
        }

        private static void Hook()
        {
            if (s_Hooked)
            {
                return;
            }
            s_Hooked = true;
            // The engine calls OnGUI after LateUpdate; the clicks are forgotten once that pass is over.
            Engine.EndOfFrame += s_Pending.Clear;
            Engine.Resetting += s_Pending.Clear;
        }
    }
}
