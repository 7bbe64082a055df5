/*
 * Lazy singleton: the first read of Instance builds T through reflection by calling its non-public
 * parameterless constructor and then OnSingletonInit, and later reads return the cached object.
 */
using System;
using System.Reflection;
using UnityEngine;

//懒加载的单例模式

namespace LORSAFEN
{
    public abstract class Singleton<T> where T : Singleton<T>
    {
        /// <summary>
        /// One static field exists per closed generic type, so each subclass keeps its own
        /// instance.
        /// </summary>
        static T mIns;
        public static T Instance
        {
            get
            {
                if (mIns == null)
                {
                    mIns = SingletonCreater.CreateSingleton<T>();
                }
                return mIns;
            }
        }

        /// <summary>
        /// 单例初始化时调用方法
        /// </summary>
        public virtual void OnSingletonInit()
        {

        }
    }

    public class SingletonCreater
    {
        public static T CreateSingleton<T>() where T : Singleton<T>
        {
            // Only non-public instance constructors are searched, so a class with just a public
            // parameterless constructor throws.
            var ctors = typeof(T).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance);

            var ctor = Array.Find(ctors, c => c.GetParameters().Length == 0);

            if (ctor == null)
            {
                throw new Exception("Non-Public Constructor() not found! in " + typeof(T));
            }

            var retInstance = ctor.Invoke(null) as T;
            // OnSingletonInit runs before Instance stores the new object.
            retInstance.OnSingletonInit();

            return retInstance;
        }
    }
}
