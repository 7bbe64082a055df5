// Stand-in for QFramework's QMonoBehaviour: the message side shared by UI panels and elements.
using System;
using UnityEngine;

namespace QFramework
{
    public abstract class QMonoBehaviour : MonoBehaviour
    {
        protected virtual void ProcessMsg(int eventId, QMsg msg)
        {
        }

        internal void Deliver(int eventId, QMsg msg)
        {
            ProcessMsg(eventId, msg);
        }

        public void RegisterEvent<T>(T eventId) where T : IConvertible
        {
            QMsgCenter.Register(eventId.ToInt32(null), this);
        }

        public void SendMsg(QMsg msg)
        {
            QMsgCenter.Send(msg);
        }

        public void SendEvent<T>(T eventId) where T : IConvertible
        {
            QMsgCenter.Send(new QMsg(eventId.ToInt32(null)));
        }

        protected virtual void OnBeforeDestroy()
        {
        }

        private void OnDestroy()
        {
            OnBeforeDestroy();
            QMsgCenter.UnRegisterAll(this);
        }
    }
}
