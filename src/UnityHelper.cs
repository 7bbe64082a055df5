/*
 * Depth-first search below a transform for a child with the given name that carries a component of
 * type T; the root itself is not checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnityHelper
{
    public static T GetComponentInChildren<T>(Transform rootTrans, string childName) where T : Component
    {
        for (int i = 0; i < rootTrans.childCount; ++i)
        {
            Transform child = rootTrans.GetChild(i);
            // Each child is checked before its own descendants, and an earlier sibling's whole
            // subtree is searched before later siblings.
            if (child.gameObject.name == childName )
            {
                T t = child.GetComponent<T>();
                if (t != null)
                    return t;
            }

            // A name match without T does not stop the search, so its children are still searched.
            T t2 = GetComponentInChildren<T>(child, childName);
            if (t2 != null)
                return t2;
        }

        return null;
    }
}
