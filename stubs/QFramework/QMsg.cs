// Stand-in for QFramework's QMsg and its message centre: a message by id, delivered to every live subscriber of that id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QFramework
{
    public class QMsg
    {
        public int EventID { get; private set; }

        public QMsg(int eventId)
        {
            EventID = eventId;
        }
    }

    internal static class QMsgCenter
    {
        private static readonly Dictionary<int, List<QMonoBehaviour>> mSubscribers = new Dictionary<int, List<QMonoBehaviour>>();

        static QMsgCenter()
        {
            Engine.Resetting += mSubscribers.Clear;
        }

        public static void Register(int eventId, QMonoBehaviour subscriber)
        {
            List<QMonoBehaviour> list;
            if (!mSubscribers.TryGetValue(eventId, out list))
            {
                list = new List<QMonoBehaviour>();
                mSubscribers.Add(eventId, list);
            }
            if (!list.Contains(subscriber))
            {
                list.Add(subscriber);
            }
        }

        public static void UnRegisterAll(QMonoBehaviour subscriber)
        {
            foreach (List<QMonoBehaviour> list in mSubscribers.Values)
            {
                list.Remove(subscriber);
            }
        }

        public static void Send(QMsg msg)
        {
            List<QMonoBehaviour> list;
            if (msg == null || !mSubscribers.TryGetValue(msg.EventID, out list))
            {
                return;
            }
            // A copy, since a subscriber may register, unregister or be destroyed while handling.
            foreach (QMonoBehaviour subscriber in list.ToArray())
            {
                if (subscriber == null)
                {
                    list.Remove(subscriber);
                    continue;
                }
                subscriber.Deliver(msg.EventID, msg);
            }
        }
    }
}
