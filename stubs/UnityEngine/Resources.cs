// Engine stand-in: Resources.Load of prefabs (JSON templates, see README.md) and text assets from
// Resources/ beside the running assembly; SceneManager, whose scenes all load empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Loads prefabs and text assets from a Resources folder beside the running assembly and caches
    /// each path, misses included, so a file added later in the same run is not seen. A prefab is
    /// JSON: Build creates the whole object tree and queues one setter per component field.
    /// LoadPrefab caches the root before running that queue, so path and resource references
    /// resolve, even those back to the prefab itself. Scene loads only queue an operation for the
    /// engine.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            if (Cache.TryGetValue(path, out Object cached))
            {
                return cached;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (File.Exists(file + ".prefab"))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file + ".prefab")))
                {
                    asset = LoadPrefab(doc.RootElement, path);
                }
            }
            else if (File.Exists(file + ".json") || File.Exists(file + ".txt"))
            {
                string name = File.Exists(file + ".json") ? file + ".json" : file + ".txt";
                asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(name) };
            }
            Cache[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is already done when returned, whereas Unity
            // frees unreferenced assets over later frames.
            return new AsyncOperation { isDone = true };
        }

        // 프리팹: 오브젝트를 모두 만든 뒤 필드를 채운다 (경로 참조가 풀리도록)
        static GameObject LoadPrefab(JsonElement json, string path)
        {
            List<Action> fields = new List<Action>();
            GameObject root = null;
            root = Build(json, null, fields, () => root);
            Cache[path] = root;
            fields.ForEach(a => a());
            return root;
        }

        static GameObject Build(JsonElement json, GameObject parent, List<Action> fields, Func<GameObject> root)
        {
            GameObject go = new GameObject(json.GetProperty("name").GetString(), true);
            if (parent != null)
            {
                go.transform.Link(parent.transform);
            }
            if (json.TryGetProperty("active", out JsonElement active))
            {
                go.ActiveSelf = active.GetBoolean();
            }
            if (json.TryGetProperty("position", out JsonElement pos))
            {
                go.transform.localPosition = (Vector3)Value(pos, typeof(Vector3), root);
            }
            if (json.TryGetProperty("rotation", out JsonElement rot))
            {
                go.transform.localRotation = Quaternion.Euler((Vector3)Value(rot, typeof(Vector3), root));
            }
            if (json.TryGetProperty("scale", out JsonElement scale))
            {
                go.transform.localScale = (Vector3)Value(scale, typeof(Vector3), root);
            }
            if (json.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonElement cj in components.EnumerateArray())
                {
                    Component c = go.AddComponent(FindType(cj.GetProperty("type").GetString()));
                    foreach (JsonProperty p in cj.EnumerateObject())
                    {
                        if (p.Name != "type")
                        {
                            JsonElement v = p.Value.Clone();
                            fields.Add(() => Set(c, p.Name, v, root));
                        }
                    }
                }
            }
            if (json.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go, fields, root);
                }
            }
            return go;
        }

        static Type FindType(string name)
        {
            if (!Types.TryGetValue(name, out Type type))
            {
                // 아직 올라오지 않은 참조 어셈블리(게임 코드)도 찾는다
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                    {
                        try
                        {
                            Assembly.Load(r);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
                Types[name] = type ?? throw new ArgumentException("No component type " + name);
            }
            return type;
        }

        static void Set(object target, string name, JsonElement json, Func<GameObject> root)
        {
            FieldInfo f = Clone.Fields(target.GetType()).Find(i => i.Name == name);
            if (f != null)
            {
                f.SetValue(target, Value(json, f.FieldType, root));
                return;
            }
            PropertyInfo p = target.GetType().GetProperty(name);
            if (p == null)
            {
                throw new ArgumentException("No field " + name + " in " + target.GetType().Name);
            }
            p.SetValue(target, Value(json, p.PropertyType, root));
        }

        static object Value(JsonElement json, Type type, Func<GameObject> root)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return json.GetString();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            }
            if (type.IsPrimitive)
            {
                return type == typeof(bool) ? json.GetBoolean() : Convert.ChangeType(json.GetDouble(), type);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Color32))
            {
                float[] f = json.EnumerateArray().Select(e => (float)e.GetDouble()).ToArray();
                if (type == typeof(Vector2))
                {
                    return new Vector2(f[0], f[1]);
                }
                if (type == typeof(Vector3))
                {
                    return new Vector3(f[0], f[1], f[2]);
                }
                Color c = new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
                return type == typeof(Color) ? (object)c : (Color32)c;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                GameObject go = json.TryGetProperty("path", out JsonElement path)
                    ? PathObject(root(), path.GetString())
                    : Load(json.GetProperty("resource").GetString()) as GameObject;
                if (go == null || type == typeof(GameObject))
                {
                    return go;
                }
                return go.GetComponent(type);
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (JsonElement e in json.EnumerateArray())
                {
                    list.Add(Value(e, item, root));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array a = Array.CreateInstance(item, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (JsonProperty p in json.EnumerateObject())
            {
                Set(obj, p.Name, p.Value, root);
            }
            return obj;
        }

        // 루트에서 "A/B" 경로의 오브젝트, "" 는 루트
        static GameObject PathObject(GameObject root, string path)
        {
            GameObject go = root;
            foreach (string n in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                go = go == null ? null : go.transform.Find(n)?.gameObject;
            }
            return go;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // 씬은 비어 있다: DontDestroyOnLoad 가 아닌 루트를 다음 프레임에 지운다
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The scene name is ignored; Unity would load the named scene from the build.
            AsyncOperation op = new AsyncOperation();
            Engine.SceneLoads.Add(op);
            return op;
        }
    }
}
