// Engine stand-in: Instantiate, a copy of a hierarchy with every serialised field, references
// inside the copied hierarchy pointed at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Clone
    {
        static readonly Dictionary<Type, List<FieldInfo>> FieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original)
        {
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            GameObject root = Copy(src, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Engine.Spawn(root);
            return map[original];
        }

        static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, true);
            go.ActiveSelf = src.ActiveSelf;
            go.layer = src.layer;
            map[src] = go;
            foreach (Component c in src.Components)
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Transform t)
                {
                    go.transform.ReplaceWith((Transform)copy);
                    copy.transform.localPosition = t.localPosition;
                    copy.transform.localRotation = t.localRotation;
                    copy.transform.localScale = t.localScale;
                    CopyFields(c, copy, map);
                }
                else
                {
                    go.Attach(copy);
                }
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).Enabled = b.Enabled;
                }
                map[c] = copy;
            }
            foreach (Transform child in src.transform.Children)
            {
                Copy(child.gameObject, map).transform.Link(go.transform);
            }
            return go;
        }

        // 직렬화되는 필드: public 또는 [SerializeField], 직렬화 가능한 형식
        internal static List<FieldInfo> Fields(Type type)
        {
            if (!FieldCache.TryGetValue(type, out List<FieldInfo> list))
            {
                list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // A public field marked [System.NonSerialized] still passes this test and
                        // is copied here, while Unity leaves such a field out of serialisation and
                        // Instantiate.
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                FieldCache[type] = list;
            }
            return list;
        }

        static bool Serializable(Type t)
        {
            // Unity serialises neither an array or list whose elements are themselves arrays or
            // lists, nor a multidimensional array. This check recurses into the element type, so
            // such nested collections pass and are copied.
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t);
        }

        internal static bool IsPlainSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return na;
            }
            if (v is IList list)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    nl.Add(CopyValue(item, map));
                }
                return nl;
            }
            if (v.GetType().IsValueType)
            {
                return v;
            }
            object n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, map);
            return n;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return o.GetInstanceID();
            }
        }
    }
}
