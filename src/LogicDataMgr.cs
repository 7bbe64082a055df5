/*
 * Singleton registry holding at most one LogicDataBase per type. GetLogicData returns the stored
 * object, or creates, initializes and stores it on the first request. CreatLogicData does the same
 * but logs when one already exists, and returns the existing object in that case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LORSAFEN;

public class LogicDataMgr : Singleton<LogicDataMgr>
{
    /// <summary>
    /// Must stay non-public, because SingletonCreater only looks for a non-public parameterless
    /// constructor.
    /// </summary>
    private LogicDataMgr()
    {
       
    }

    /// <summary>
    /// Keyed by the exact type requested, so a subclass and its base are stored as separate
    /// entries.
    /// </summary>
    Dictionary<Type, LogicDataBase> mLogicData = new Dictionary<Type, LogicDataBase>();

    /// <summary>
    /// 获取数据
    /// </summary>
    public T GetLogicData<T>() where T : LogicDataBase, new()
    {
        if (mLogicData.TryGetValue(typeof(T),out LogicDataBase data))
        {
            return data as T;
        }
        else
        {
            data = new T();
            data.InitCreat();
            mLogicData.Add(typeof(T), data);

            Debug.Log("创建新数据 " + typeof(T));
            return data as T;
        }
    }

    public T CreatLogicData<T>() where T : LogicDataBase, new()
    {
        if (mLogicData.TryGetValue(typeof(T), out LogicDataBase data))
        {
            Debug.Log("数据以及创建，不能重复创建");
            return data as T;
        }
        else
        {
            data = new T();
            data.InitCreat();
            mLogicData.Add(typeof(T), data);
            return data as T;
        }
    }
}
