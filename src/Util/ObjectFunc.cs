/*
 * Static helpers that walk a Unity GameObject hierarchy. They fetch or add components, resolve
 * slash-separated relative paths, search descendants by name, build a root-to-object path string
 * and set layers recursively. Most helpers return null, an empty array or an empty string for a
 * null object instead of touching it. The path-based component lookup delegates to the path
 * resolver, and several helpers recurse over a transform's children or parents.
 */
using System;
using UnityEngine;

namespace Util
{
    // Objectに関する汎用的な処理を管理するクラスです。
    public class ObjectFunc
    {
        public ObjectFunc()
        {
        }

        // 子オブジェクトを削除するメソッドです。
        public static void DeactiveAndDestroyAllChild(GameObject obj)
        {
            if(obj == null)
                return;

            foreach (Transform child in obj.transform)
            {
                // Deactivating first hides the child at once, because Destroy only takes effect
                // later in the frame; that deferral is also why destroying while enumerating
                // children works.
                child.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        // コンポーネントを取得するメソッドです
        public static T[] GetComponentsInChildren<T>(GameObject obj) where T : Component
        {
            if(obj == null)
                return new T[0];
            // Passing true includes inactive descendants; the object's own component is part of
            // the result too.
            return obj.GetComponentsInChildren<T>(true);
        }

        public static T GetComponentInGameObject<T>(GameObject obj) where T : Component
        {
            if(obj == null)
                return null;
            return obj.GetComponent<T>();
        }

        public static T AddComponent<T>(GameObject obj) where T : Component
        {
            if(obj == null)
                return null;
            return obj.AddComponent<T>();
        }

        public static T GetAddComponent<T>(GameObject obj) where T : Component
        {
            if(obj == null)
                return null;

            // An existing component is returned before adding, so repeated calls don't stack
            // duplicates of T.
            var component = obj.GetComponent<T>();
            if(component != null)
                return component;

            return obj.AddComponent<T>();
        }

        /// <summary>
        /// obj must not be null here. The method checks the object itself first, then climbs parent
        /// by parent recursively until a match is found or the root is passed.
        /// </summary>
        public static T GetComponentInParentGameObject<T>(GameObject obj) where T : Component
        {
            T component = obj.GetComponent<T>();
            if (component != null)
            {
                return component;
            }

            Transform parent = obj.transform.parent;
            if (parent == null)
            {
                return null;
            }

            return GetComponentInParentGameObject<T>(parent.gameObject);
        }

        // 指定したパス上にあるコンポーネントを取得するメソッドです
        public static T GetComponentInGameObject<T>(GameObject obj, string path) where T : Component
        {
            if(obj == null)
                return null;

            // An empty path means the object itself.
            if(string.IsNullOrEmpty(path))
                return obj.GetComponent<T>();

            GameObject hit = GetGameObjectInGameObject(obj, path);
            if (hit == null)
                return null;

            return hit.GetComponent<T>();
        }

        // 指定したパス上にあるオブジェクトを取得するメソッドです
        public static GameObject GetGameObjectInGameObject(GameObject obj, string path)
        {
            if(obj == null)
                return null;

            if(string.IsNullOrEmpty(path))
                return obj;

            string[] names = path.Split('/');
            // A pair of consecutive empty segments (a doubled slash) climbs to the parent, while a
            // lone empty segment, as from a leading or trailing slash, is skipped. For example
            // "A//B" splits into A, "", "", B and resolves to child A, back up to obj, then obj's
            // child B.
            bool isPrevEmpty = false;
            GameObject current = obj;
            foreach (string name in names)
            {
                if (string.IsNullOrEmpty(name))
                {
                    if (isPrevEmpty)
                    {
                        Transform parent = current.transform.parent;
                        if (parent == null)
                            return null;

                        current = parent.gameObject;
                        if (current == null)
                            return null;
                    }
                    isPrevEmpty = !isPrevEmpty;
                }
                else
                {
                    // Each segment has no slash, so Find looks only at direct children of current.
                    Transform child = current.transform.Find(name);
                    if (child == null)
                        return null;

                    current = child.gameObject;
                    if (current == null)
                        return null;

                    isPrevEmpty = false;
                }
            }

            return current;
        }

        // 指定した名前のオブジェクトを子孫から検索するメソッドです
        public static GameObject FindGameObjectInGameObject(GameObject obj, string name)
        {
            if(obj == null)
                return null;

            if(string.IsNullOrEmpty(name))
                return null;

            // The search is depth-first and pre-order: the object itself is tested before its
            // children, and the first match in child order wins.
            if(obj.name == name)
                return obj;

            foreach (Transform child in obj.transform)
            {
                GameObject hit = FindGameObjectInGameObject(child.gameObject, name);
                if (hit != null)
                    return hit;
            }

            return null;
        }

        // オブジェクトのパスを取得するメソッドです
        public static string GetHierarchyText(GameObject obj)
        {
            if(obj == null)
                return string.Empty;

            // A root object yields its bare name; for example Child under Root gives "Root/Child".
            if(obj.transform.parent == null)
                return obj.name;

            return GetHierarchyText(obj.transform.parent.gameObject) + "/" + obj.name;
        }

        // レイヤーを設定するメソッドです。
        public static void SetLayerAllChildren(GameObject obj, LayerMask layer)
        {
            if(obj == null)
                return;

            // The object is set first, then the method recurses so every descendant, active or
            // not, receives the same value.
            obj.layer = layer;
            foreach (Transform child in obj.transform)
            {
                SetLayerAllChildren(child.gameObject, layer);
            }
        }
    }
}
