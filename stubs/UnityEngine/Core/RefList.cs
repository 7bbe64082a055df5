// Stand-in helper for engine lists of objects: removal and search by reference, since a destroyed Object equals null.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class RefList
    {
        internal static int IndexOfRef<T>(this List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        internal static bool RemoveRef<T>(this List<T> list, T item) where T : class
        {
            int index = list.IndexOfRef(item);
            if (index < 0)
            {
                return false;
            }
            list.RemoveAt(index);
            return true;
        }
    }
}
