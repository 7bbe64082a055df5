// Stand-in for QFramework UIKit's UIElement: a named part of a panel that takes part in messages.
using UnityEngine;

namespace QFramework
{
    public abstract class UIElement : QMonoBehaviour
    {
        public abstract string ComponentName { get; }

        // Local position and rotation back to zero, scale to one.
        public void SetLocalIdentity()
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }
    }
}
