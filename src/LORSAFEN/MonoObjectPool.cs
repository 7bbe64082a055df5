/*
 * Pool of MonoBehaviour components built by a caller-supplied function. Allocate takes an object
 * from the base stack or creates one, activates its GameObject and records it as in use; Recycle
 * removes it from that record, pushes it back on the stack and then runs the optional callback.
 * Dispose destroys the GameObjects of both in-use and cached objects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LORSAFEN;

namespace LORSAFEN
{
    public class MonoObjectPool<T> : Pool<T>
        where T : MonoBehaviour
    {
        /// <summary>
        /// Runs after every Recycle, including those made while prewarming in the constructor.
        /// </summary>
        Action<T> mRecycledAction;

        public MonoObjectPool(Func<T> factoryFunc, Action<T> callback, int initCount = 0)
        {
            this.mRecycledAction = callback;

            mFactory = new CustomObjectFactory<T>(factoryFunc);

            // Prewarmed objects go through Recycle, so they land on the stack and the callback
            // runs for each.
            for (int i = 0; i < initCount; i++)
            {
                Recycle(mFactory.Create());
            }
        }

        /// <summary>
        /// Objects handed out by Allocate and not yet recycled.
        /// </summary>
        List<T> mUsedList = new List<T>();

        public override void Dispose()
        {
            for (int i = 0; i < mUsedList.Count; i++)
            {
                var item = mUsedList[i];
                // T is constrained to MonoBehaviour, so this check uses Unity's null test and
                // skips objects already destroyed.
                if (item != null)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }
            mUsedList.Clear();

            while (mCacheStack.Count > 0)
            {
                var item = mCacheStack.Pop();
                if (item != null)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }
            mCacheStack.Clear();

        }

        /// <summary>
        ///向外界提供新对象，本对象池会跟踪管理，对象平时是启用状态，如果是缓冲中的，则会从缓冲中拿
        /// </summary>
        /// <returns></returns>
        public override T Allocate()
        {
            var result = base.Allocate();
            result.gameObject.SetActive(true);
            mUsedList.Add(result);
            return result;
        }

        /// <summary>
        /// 回收对象
        /// </summary>
        public override void Recycle(T obj)
        {
            // An object not found in the list is still pushed, and the stack does not check for
            // duplicates.
            if (mUsedList.Contains(obj))
            {
                mUsedList.Remove(obj);
            }

            base.Recycle(obj);

            mRecycledAction?.Invoke(obj);
        }
    }
}
