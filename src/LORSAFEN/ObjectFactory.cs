/*
 * Two ways to build objects for a pool: one calls the type's parameterless constructor, the other
 * calls a stored delegate; Pool calls Create whenever its cache is empty.
 */
using UnityEngine;
using System;
using LORSAFEN;

//对象工厂类

namespace LORSAFEN
{
    public interface IObjectFactory<T>
    {
        T Create();
    }

    /// <summary>
    /// 直接进行new生成
    /// </summary>
    public class DefaultObjectFactory<T> : IObjectFactory<T>
        where T : new()
    {
        public T Create()
        {
            // The new() constraint means T must have a public parameterless constructor.
            return new T();
        }
    }

    public class CustomObjectFactory<T> : IObjectFactory<T>
    {
        protected Func<T> mFactoryMethod;
        public CustomObjectFactory(Func<T> factoryMethod) //传入一个创建新对象的方法
        {
            mFactoryMethod = factoryMethod;
        }

        public T Create()
        {
            // Called on every Create; a null delegate only fails here, not in the constructor.
            return mFactoryMethod();
        }
    }
}
