/*
 * Adds Vector3 extensions that zero one axis (XY, YZ and XZ) and normalized variants of them (XYN,
 * YZN and XZN). It also adds a List<T>.Replace that puts a new value where the first predicate
 * match was.
 */
using System;
using System.Collections.Generic;

namespace Util
{
    static public class Extentions
    {
        static public UnityEngine.Vector3 XY(this UnityEngine.Vector3 v)
        {
            return new UnityEngine.Vector3(v.x, v.y, 0);
        }

        static public UnityEngine.Vector3 YZ(this UnityEngine.Vector3 v)
        {
            return new UnityEngine.Vector3(0, v.y, v.z);
        }

        static public UnityEngine.Vector3 XZ(this UnityEngine.Vector3 v)
        {
            return new UnityEngine.Vector3(v.x, 0, v.z);
        }

        /// <summary>
        /// Unity's normalized returns the zero vector for near-zero input, so (0,5,0).XYN gives
        /// (0,1,0) but (0,5,0).XZN gives (0,0,0).
        /// </summary>
        static public UnityEngine.Vector3 XYN(this UnityEngine.Vector3 v)
        {
            UnityEngine.Vector3 u = new UnityEngine.Vector3(v.x, v.y, 0);
            return u.normalized;
        }

        static public UnityEngine.Vector3 YZN(this UnityEngine.Vector3 v)
        {
            UnityEngine.Vector3 u = new UnityEngine.Vector3(0, v.y, v.z);
            return u.normalized;
        }

        static public UnityEngine.Vector3 XZN(this UnityEngine.Vector3 v)
        {
            UnityEngine.Vector3 u = new UnityEngine.Vector3(v.x, 0, v.z);
            return u.normalized;
        }

        /// <summary>
        /// Only the first match is replaced, and other elements keep their indices; with no match
        /// the list is left as it is.
        /// </summary>
        static public void Replace<T>(this System.Collections.Generic.List<T> list, T t, System.Predicate<T> match)
        {
            int nIndex = list.FindIndex(match);
            if (nIndex < 0)
            {
                return;
            }

            list.RemoveAt(nIndex);
            list.Insert(nIndex, t);
        }
    }
}
