// Stand-in for the Umeng analytics SDK: logs each call and records it in Calls for tests to read.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<string> Calls = new List<string>();

        static Analytics()
        {
            Engine.Resetting += Calls.Clear;
        }

        private static void Record(string call)
        {
            // Nothing is reported here; the real SDK hands each call to its native library to send
            // to Umeng.
            Calls.Add(call);
            Debug.Log("[Umeng] " + call);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("StartWithAppKeyAndChannelId " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Record("SetLogEnabled " + value);
        }

        public static void Event(string eventId)
        {
            Record("Event " + eventId);
        }

        public static void onPause()
        {
            Record("onPause");
        }

        public static void onResume()
        {
            Record("onResume");
        }

        public static void onKillProcess()
        {
            Record("onKillProcess");
        }
    }
}
