// Stand-in for the QFramework extension methods the game calls: paths, null checks, casts, instantiate, enable.
using System.IO;
using UnityEngine;

namespace QFramework
{
    public static class IOExtension
    {
        public static string CombinePath(this string selfPath, string toCombinePath)
        {
            return Path.Combine(selfPath, toCombinePath);
        }
    }

    public static class ObjectExtension
    {
        public static bool IsNull<T>(this T selfObj) where T : class
        {
            return selfObj == null;
        }

        public static T As<T>(this object selfObj) where T : class
        {
            return selfObj as T;
        }

        public static T Instantiate<T>(this T selfObj) where T : Object
        {
            return Object.Instantiate(selfObj);
        }
    }

    public static class BehaviourExtension
    {
        public static T Enable<T>(this T selfBehaviour) where T : Behaviour
        {
            selfBehaviour.enabled = true;
            return selfBehaviour;
        }
    }
}
