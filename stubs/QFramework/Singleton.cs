// Stand-in for QFramework's ISingleton and MonoSingletonProperty: one MonoBehaviour of a type, found or made on first use.
using UnityEngine;

namespace QFramework
{
    public interface ISingleton
    {
        void OnSingletonInit();
    }

    public static class MonoSingletonProperty<T> where T : MonoBehaviour, ISingleton
    {
        private static T mInstance;

        static MonoSingletonProperty()
        {
            Engine.Resetting += () => mInstance = null;
        }

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    T[] existing = Object.FindObjectsOfType<T>();
                    if (existing.Length > 0)
                    {
                        mInstance = existing[0];
                    }
                    else
                    {
                        GameObject go = new GameObject(typeof(T).Name);
                        Object.DontDestroyOnLoad(go);
                        mInstance = go.AddComponent<T>();
                    }
                    mInstance.OnSingletonInit();
                }
                return mInstance;
            }
        }
    }

    // Stand-in for QFramework's AudioManager: the game only asks whether it is there.
    public class AudioManager : MonoBehaviour, ISingleton
    {
        public static AudioManager Instance
        {
            get { return MonoSingletonProperty<AudioManager>.Instance; }
        }

        void ISingleton.OnSingletonInit()
        {
        }
    }

    // Stand-in for QFramework's Log.
    public static class Log
    {
        public static void LogInfo(object msg)
        {
            Debug.Log(msg);
        }
    }
}
