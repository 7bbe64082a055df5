/*
 * Keyed message bus: callers register a handler under an int key together with an owner object,
 * and SendMsg calls every handler registered under that key with the given arguments.
 * Registrations sit in one static dictionary shared by all callers, bucketed by the key rounded
 * toward zero to a multiple of 3000, so a lookup scans only one bucket. Each key/owner pair is
 * kept once, and entries stay until UnRigisterMsg or Clear removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace LORSAFEN
{
    public delegate void ConsoleAction(params object[] args);

    public class ConsoleType
    {
        /// <summary>
        /// Handler run by SendMsg; an entry whose handler or owner is null is skipped there with a
        /// log.
        /// </summary>
        public ConsoleAction mMsgAction;
        public object mMsgObj;
        public int mMsgKey;

        public ConsoleType(int key, object obj, ConsoleAction act)
        {
            mMsgAction = act;
            mMsgKey = key;
            mMsgObj = obj;
        }

        /// <summary>
        /// 是否是相同类型消息
        /// </summary>
        public bool FnIsSameMsg(int key, object obj)
        {
            // Owners are compared as object references, so two distinct but equal objects count as
            // different owners.
            return mMsgKey == key && obj == mMsgObj;
        }

        /// <summary>
        /// 是否是错误消息，空消息
        /// </summary>
        public bool FnIsNullMsg(int key)
        {
            // Reports an entry as unusable when its owner or its handler is null.
            if (mMsgObj == null || mMsgAction == null)
            {
                return true;
            }

            return false;
        }
    }

    public class ConsoleSegment
    {
        public const int UIKey = 0;

    }

    public class ConsoleCenter
    {

        //同一段的放在一起，以增加效率，每次特定Key不需要遍历全部的
        private static Dictionary<int, List<ConsoleType>> mMsgBufferDic = new Dictionary<int, List<ConsoleType>>();
        /// <summary>
        /// Bucket width used to derive the dictionary key from a message key.
        /// </summary>
        private const int mSegment = 3000;

        public static void RigisterMsg(int key, object obj, ConsoleAction act, string note = null)
        {
            // C# remainder keeps the sign of the key: 3005 gives 5 and bucket 3000, while -1 gives
            // -1 and bucket 0, so keys from -2999 to 2999 all share bucket 0.
            int remainder = key % mSegment;
            int baseNum = key - remainder;

            if (!mMsgBufferDic.TryGetValue(baseNum, out List<ConsoleType> consoleMsgList))
            {
                consoleMsgList = new List<ConsoleType>();
                mMsgBufferDic.Add(baseNum, consoleMsgList);
            }

            // A repeated key/owner pair replaces the earlier entry, and the new one is appended at
            // the end of the bucket.
            ConsoleType result = consoleMsgList.Find((x) => { return x.FnIsSameMsg(key, obj); });
            if (result != null)
            {
                MyDebug.LogError(string.Format("消息类型{0}重复添加,已经移除消息", key));
                consoleMsgList.Remove(result);
            }

            consoleMsgList.Add(new ConsoleType(key, obj, act));
        }

        public static void UnRigisterMsg(int key, object obj)
        {
            int remainder = key % mSegment;
            int baseNum = key - remainder;

            if (!mMsgBufferDic.TryGetValue(baseNum, out List<ConsoleType> consoleMsgList))
            {
                MyDebug.Log(key + "所在字段的消息不存在！");
                return;
            }

            // Only the first match is removed, and an entry with a null owner also matches the
            // key.
            ConsoleType result = consoleMsgList.Find((x) => { return x.mMsgKey == key && (x.mMsgObj == obj || x.mMsgObj == null); });
            if (result != null)
            {
                consoleMsgList.Remove(result);
            }
        }

        public static void UnRigisterMsg(object obj)
        {
            foreach (var baseNum in mMsgBufferDic.Keys)
            {
                // Matches are collected first and removed afterwards, so the bucket is not changed
                // while FindAll scans it; emptied buckets stay in the dictionary.
                List<ConsoleType> tempList =
                    mMsgBufferDic[baseNum].FindAll((x) => { return obj == x.mMsgObj || x.mMsgObj == null || x.mMsgAction == null; });

                for (int i = 0; i < tempList.Count; i++)
                {
                    mMsgBufferDic[baseNum].Remove(tempList[i]);
                }
            }
        }

        public static void SendMsg(int key, params object[] args)
        {
            int remainder = key % mSegment;
            int baseNum = key - remainder;

            if (!mMsgBufferDic.TryGetValue(baseNum, out List<ConsoleType> consoleMsgList))
            {
                MyDebug.Log(key + "所在字段的消息不存在！");
                return;
            }

            // Handlers run from this copy, so registrations made or removed during dispatch do not
            // change the current loop.
            List<ConsoleType> tempList = consoleMsgList.FindAll((x) => { return x.mMsgKey == key; });

            if (tempList == null || tempList.Count == 0)
            {
                MyDebug.Log(string.Format("消息类型{0}不存在，请检查", key));
                return;
            }

            for (int i = 0; i < tempList.Count; i++)
            {
                if (tempList[i].mMsgObj != null && tempList[i].mMsgAction != null)
                {
                    tempList[i].mMsgAction(args);
                }
                else
                {
                    MyDebug.Log(string.Format("消息类型{0}所在对象已经被删除无法运行", key));
                }
            }
        }

        public static void Clear()
        {
            // Drops every registration at once by replacing the dictionary.
            mMsgBufferDic = new Dictionary<int, List<ConsoleType>>();
        }

        static void ConsoleLog()
        {
            foreach (var baseNum in mMsgBufferDic.Keys)
            {
                MyDebug.Log(string.Format("消息段 = {0}，消息数量 = {1}", baseNum, mMsgBufferDic[baseNum].Count));
                for (int i = 0; i < mMsgBufferDic[baseNum].Count; i++)
                {
                    MyDebug.Log(string.Format("消息key = {0}", mMsgBufferDic[baseNum][i].mMsgKey));
                }
            }
        }
    }
}
