using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace LORSAFEN
{
    /// <summary>
    /// A object pool
    /// 简单的Onject池
    /// </summary>
    public interface IPool<T> : IDisposable
    {
        T Allocate();
        void Recycle(T obj);
    }

    /// <summary>
    /// 对象池模板
    /// </summary>
    public abstract class Pool<T> : IPool<T>
    {
        /// <summary>
        /// 缓冲栈
        /// </summary>
        protected readonly Stack<T> mCacheStack = new Stack<T>();

        /// <summary>
        /// Subclasses must set this before Allocate can run on an empty cache.
        /// </summary>
        protected IObjectFactory<T> mFactory;

        /// <summary>
        /// 分配
        /// </summary>
        /// <returns></returns>
        public virtual T Allocate()
        {
            // Last in, first out: the most recently recycled object is handed out first.
            return mCacheStack.Count == 0
                ? mFactory.Create()
                : mCacheStack.Pop();
        }

        /// <summary>
        /// 回收
        /// </summary>
        /// <param name="obj"></param>
        public virtual void Recycle(T obj)
        {
            // Duplicates are not checked. The same object recycled twice is handed out twice.
            mCacheStack.Push(obj);
        }

        /// <summary>
        /// No-op here. Subclasses release their objects.
        /// </summary>
        public virtual void Dispose()
        {

        }
    }
}
