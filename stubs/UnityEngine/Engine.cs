// Engine stand-in: the frame loop (Engine.Step), the life cycle of behaviours, coroutines and destroys.
// Engine is the stand-in's own entry point: hosts and tests call Step to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> SceneLoads = new List<AsyncOperation>();
        static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        static float FixedTime;

        public static int Frame { get; private set; }

        // 한 프레임: 시간, 고정 갱신과 물리, Start, Update, 코루틴, LateUpdate, 제거
        public static void Step(float seconds)
        {
            Frame++;
            Time.unscaledDeltaTime = seconds;
            float delta = seconds * Time.timeScale;
            Time.time += delta;
            Input.NextFrame();
            DestroyDue();

            foreach (AsyncOperation op in SceneLoads.ToArray())
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (go.transform.Parent == null && !go.KeepOnLoad)
                    {
                        DestroyNow(go);
                    }
                }
                op.isDone = true;
            }
            SceneLoads.Clear();

            // Start 는 첫 FixedUpdate 나 Update 앞에 온다
            Time.deltaTime = delta;
            StartPending();
            Time.deltaTime = Time.fixedDeltaTime;
            // Unity limits the fixed steps in one frame through Time.maximumDeltaTime. This loop
            // has no limit, so a long step runs FixedUpdate and Physics.Simulate once for each
            // whole fixedDeltaTime that has built up.
            for (FixedTime += delta; FixedTime >= Time.fixedDeltaTime; FixedTime -= Time.fixedDeltaTime)
            {
                Run("FixedUpdate");
                Physics.Simulate();
            }
            Time.deltaTime = delta;

            StartPending();
            Run("Update");
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (!c.Done && c.Frame < Frame && Ready(c))
                {
                    Advance(c);
                }
            }
            Coroutines.RemoveAll(c => c.Done);
            Run("LateUpdate");
            DestroyDue();
        }

        // 때가 된 Destroy (프레임 밖에서 부른 것도 다음 프레임 전에)
        static void DestroyDue()
        {
            for (int i = 0; i < Destroys.Count; i++)
            {
                if (Destroys[i].Value <= Time.time)
                {
                    Object o = Destroys[i].Key;
                    Destroys.RemoveAt(i--);
                    DestroyNow(o);
                }
            }
        }

        static void StartPending()
        {
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (!b.Started && b.isActiveAndEnabled && !b.Destroyed)
                {
                    b.Started = true;
                    if (Invoke(b, "Start", null) is IEnumerator routine)
                    {
                        ((MonoBehaviour)b).StartCoroutine(routine);
                    }
                }
            }
        }

        public static void KeyDown(KeyCode key)
        {
            Input.Press(key, true);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.Press(key, false);
        }

        // 씬의 모든 오브젝트를 지운다 (테스트 사이의 정리)
        public static void Clear()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.Parent == null)
                {
                    DestroyNow(go);
                }
            }
            Destroys.Clear();
        }

        static void Run(string message)
        {
            foreach (Behaviour b in Behaviours.ToArray())
            {
                if (b.Started && b.isActiveAndEnabled)
                {
                    Invoke(b, message, null);
                }
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.Wait)
            {
                case WaitForSeconds _: return Time.time >= c.WaitUntil;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.Done;
                case WWW www: return www.isDone;
            }
            return true;
        }

        internal static void Advance(Coroutine c)
        {
            try
            {
                if (!c.Routine.MoveNext())
                {
                    c.Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.Done = true;
                Debug.LogException(e);
                return;
            }
            c.Wait = c.Routine.Current;
            c.Frame = Frame;
            if (c.Wait is WaitForSeconds w)
            {
                c.WaitUntil = Time.time + w.Seconds;
            }
        }

        // 이름으로 메시지 메서드를 찾는다 (접근 수준 무관, 인자 0 또는 1개)
        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (!Methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                Methods[key] = found;
            }
            return found;
        }

        static object Invoke(Behaviour b, string name, object value)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static bool Call(Behaviour b, string name, object value)
        {
            if (Find(b.GetType(), name) == null)
            {
                return false;
            }
            Invoke(b, name, value);
            return true;
        }

        // 씬에 넣고 활성화
        internal static void Spawn(GameObject go)
        {
            Register(go);
            ActiveChanged(go, false);
        }

        static void Register(GameObject go)
        {
            go.Template = false;
            Objects.Add(go);
            foreach (Transform child in go.transform.Children)
            {
                Register(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is Behaviour b && !b.Awoken)
            {
                b.Awoken = true;
                Behaviours.Add(b);
                Invoke(b, "Awake", null);
            }
            EnabledChanged(c as Behaviour);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b == null || !b.Awoken || b.Destroyed)
            {
                return;
            }
            bool on = b.isActiveAndEnabled;
            if (on != b.OnEnableCalled)
            {
                b.OnEnableCalled = on;
                Invoke(b, on ? "OnEnable" : "OnDisable", null);
            }
        }

        // 활성 상태가 바뀌면 Awake/OnEnable 또는 OnDisable 을 부른다
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.Template || was == go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.Components.ToArray())
            {
                if (was)
                {
                    EnabledChanged(c as Behaviour);
                    Coroutines.ForEach(co => co.Done |= ReferenceEquals(co.Owner, c));
                }
                else if (go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                if (child.gameObject.ActiveSelf)
                {
                    ActiveChanged(child.gameObject, was);
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.SetActive(false);
                foreach (Transform child in go.transform.Children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.Components.ToArray())
                {
                    DestroyNow(c);
                }
                go.transform.Link(null);
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    b.Enabled = false;
                    EnabledChanged(b);
                    if (b.Awoken)
                    {
                        Invoke(b, "OnDestroy", null);
                    }
                    Behaviours.Remove(b);
                    Coroutines.ForEach(co => co.Done |= ReferenceEquals(co.Owner, b));
                }
                // Unity does not allow destroying a Transform and logs an error. Here the
                // Transform stays in the component list but is still marked destroyed below.
                if (!(c is Transform))
                {
                    c.gameObject.Components.Remove(c);
                }
            }
            obj.Destroyed = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> Pending = new HashSet<KeyCode>();

        internal static void Press(KeyCode key, bool down)
        {
            if (!down)
            {
                Held.Remove(key);
            }
            else if (Held.Add(key))
            {
                Pending.Add(key);
            }
        }

        internal static void NextFrame()
        {
            Down = Pending;
            Pending = new HashSet<KeyCode>();
        }

        public static bool GetKey(KeyCode key)
        {
            return Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        C = 99,
        RightArrow = 275,
        LeftArrow = 276,
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed starting values that change only through SetResolution, whereas Unity
        /// reports the real window or display size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static int sleepTimeout { get; set; }

        /// <summary>
        /// The fullscreen argument is ignored. Width and height change at once, whereas Unity
        /// applies a resolution switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
