/* Stand-in of the Unity engine: the engine's own loop (lifecycle calls, coroutines, destroys, cloning) and EngineHost, the face the console host drives it through. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Set by the host: builds the named scene's objects; see SceneManager.LoadScene.
        public static Action<string> SceneBuilder;

        public static bool QuitRequested;

        // A prefab root: it and everything under it get no lifecycle calls, are not found and outlive scenes.
        public static GameObject NewPrefab(string name) => new GameObject(name) { _prefabRoot = true };

        public static void Frame() => Engine.Frame();

        // The key reads as down during the next Frame() only.
        public static void PressKey(KeyCode key) => Input._next.Add(key);

        public static void Reset() => Engine.Reset();

        public static IEnumerable<GameObject> SceneObjects => Engine.All.Where(g => !g._destroyed && !g.IsPrefab).ToList();
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        internal static readonly List<Object> Pending = new List<Object>();
        internal static bool Building;
        internal static long NextId;
        private static int _frame;
        private static bool _inFrame, _endPhase;
        private static Stopwatch _clock = Stopwatch.StartNew();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject g)
        {
            g._id = NextId++;
            All.Add(g);
        }

        internal static bool Live(GameObject g) => !Building && !g._destroyed && !g.IsPrefab;

        // Calls a lifecycle method found by name on the most derived type declaring it, private ones included.
        internal static void Call(Behaviour b, string method, params object[] args)
        {
            var key = (b.GetType(), method);
            if (!Methods.TryGetValue(key, out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(Behaviour); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                }
                Methods[key] = m;
            }
            if (m == null) return;
            try
            {
                // Here, any found method that returns IEnumerator runs as a coroutine, including
                // Awake and Update. Unity does this for Start but not for Awake or Update.
                if (m.Invoke(b, args) is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Awake (once) and OnEnable for a behaviour whose object is active.
        internal static void Wake(Behaviour b)
        {
            if (b._destroyed || !b._gameObject.activeInHierarchy) return;
            if (!b._awoken)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            if (b._enabled && !b._onEnabled && !b._destroyed && b._gameObject.activeInHierarchy)
            {
                b._onEnabled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void WakeObject(GameObject g)
        {
            foreach (var b in g._components.OfType<Behaviour>().ToList()) Wake(b);
        }

        private static void Sleep(GameObject g)
        {
            foreach (var b in g._components.OfType<Behaviour>().ToList())
            {
                if (!b._onEnabled) continue;
                b._onEnabled = false;
                Call(b, "OnDisable");
            }
            foreach (var c in Routines.Where(c => c._owner._gameObject == g)) c._done = true;
        }

        // The object's activeInHierarchy turned to the given state: its subtree wakes or sleeps.
        internal static void ActiveChanged(GameObject g, bool active)
        {
            if (!Live(g)) return;
            if (active) WakeObject(g);
            else Sleep(g);
            foreach (var child in g.transform._children.ToList())
            {
                if (child.gameObject._activeSelf) ActiveChanged(child.gameObject, active);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                g.transform._parent?._children.Remove(g.transform);
                g.transform._parent = null;
                Kill(g, Live(g));
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b) End(b, Live(c._gameObject));
                c._gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
        }

        private static void End(Behaviour b, bool calls)
        {
            if (b._onEnabled && calls) Call(b, "OnDisable");
            b._onEnabled = false;
            foreach (var c in Routines.Where(c => c._owner == b)) c._done = true;
            if (b._awoken && calls) Call(b, "OnDestroy");
        }

        private static void Kill(GameObject g, bool calls)
        {
            foreach (var b in g._components.OfType<Behaviour>().ToList()) End(b, calls);
            foreach (var child in g.transform._children.ToList()) Kill(child.gameObject, calls);
            foreach (var c in g._components) c._destroyed = true;
            g._destroyed = true;
            All.RemoveAll(x => ReferenceEquals(x, g));
        }

        internal static void Frame()
        {
            float now = (float)_clock.Elapsed.TotalSeconds;
            // deltaTime and time are raw wall-clock seconds from the stopwatch, with no time scale
            // and no cap. Unity scales them by Time.timeScale and clamps deltaTime to
            // Time.maximumDeltaTime.
            Time.deltaTime = now - Time.time;
            Time.time = now;
            _frame++;
            _inFrame = true;
            Input._down = Input._next;
            Input._next = new HashSet<KeyCode>();
            // Behaviours made by a Start are started in the same frame.
            List<Behaviour> live, starting;
            do
            {
                live = All.Where(g => !g._destroyed && !g.IsPrefab && g.activeInHierarchy)
                    .SelectMany(g => g._components.OfType<Behaviour>()).ToList();
                starting = live.Where(b => b._onEnabled && !b._started && !b._dying && !b._gameObject.IsDying).ToList();
                foreach (var b in starting)
                {
                    if (b._started || !b._onEnabled || b._destroyed) continue;
                    // As the engine does when an object starts in a running, focused app.
                    b._started = true;
                    Call(b, "OnApplicationPause", false);
                    Call(b, "OnApplicationFocus", true);
                    Call(b, "Start");
                }
            }
            while (starting.Count > 0);
            // This loop calls Update only. There is no FixedUpdate or LateUpdate pass, though
            // Unity's player loop calls both each frame.
            foreach (var b in live)
            {
                if (b._started && b._onEnabled && !b._destroyed && !b._dying && !b._gameObject.IsDying) Call(b, "Update");
            }
            RunRoutines();
            _endPhase = true;
            RunRoutines();
            _endPhase = false;
            var due = Pending.ToList();
            Pending.Clear();
            foreach (var obj in due) DestroyNow(obj);
            _inFrame = false;
            Input._down.Clear();
        }

        private static void RunRoutines()
        {
            foreach (var c in Routines.ToList())
            {
                if (c._done || c._owner._destroyed) c._done = true;
                else if (c._endOfFrame == _endPhase && c._frame <= _frame && Time.time >= c._time && (c._wait == null || c._wait._done)) Step(c);
            }
            Routines.RemoveAll(c => c._done);
        }

        // Runs the coroutine to its next yield and notes what it waits for.
        internal static void Step(Coroutine c)
        {
            while (!c._done)
            {
                if (c._stack.Count == 0)
                {
                    c._done = true;
                    return;
                }
                var top = c._stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c._done = true;
                    return;
                }
                if (!more)
                {
                    c._stack.Pop();
                    continue;
                }
                c._frame = _frame + 1;
                c._time = 0;
                c._endOfFrame = false;
                c._wait = null;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c._stack.Push(nested);
                        continue;
                    case Coroutine other:
                        c._wait = other;
                        break;
                    case WaitForSeconds w:
                        c._time = Time.time + w._seconds;
                        break;
                    case WaitForEndOfFrame _:
                        c._endOfFrame = true;
                        if (_inFrame && !_endPhase) c._frame = _frame;
                        break;
                }
                return;
            }
        }

        internal static void Reset()
        {
            foreach (var g in All.ToList()) Kill(g, false);
            All.Clear();
            Routines.Clear();
            Pending.Clear();
            PlayerPrefs.Clear();
            SceneManager._active = null;
            SceneManager.ClearListeners();
            Input._next.Clear();
            Input._down.Clear();
            EngineHost.QuitRequested = false;
            _clock = Stopwatch.StartNew();
            Time.time = 0;
            Time.deltaTime = 0;
        }

        // Clones the object's whole tree (or the tree of the component's object).
        internal static Object Clone(Object original, Transform parent)
        {
            var go = original as GameObject ?? (original as Component)?._gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), null, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CloneObject(go, map, pairs);
            root.name = go.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map, 0);
            root.transform._parent = parent;
            parent?._children.Add(root.transform);
            if (Live(root) && root.activeInHierarchy) ActiveChanged(root, true);
            return map[original];
        }

        private static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { _activeSelf = src._activeSelf };
            map[src] = g;
            map[src.transform] = g.transform;
            pairs.Add((src.transform, g.transform));
            foreach (var c in src._components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = g;
                g._components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform._children)
            {
                var t = CloneObject(child.gameObject, map, pairs).transform;
                t._parent = g.transform;
                g.transform._children.Add(t);
            }
            return g;
        }

        // Copies the serialized fields (public, or [SerializeField]) of the type and its bases.
        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType, false)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
                }
            }
        }

        private static bool Serializable(Type t, bool inner)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !inner && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !inner && Serializable(t.GetGenericArguments()[0], true);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Events.UnityEvent).IsAssignableFrom(t);
        }

        // A value as the engine stores it: engine objects by reference (remapped into the clone), the rest by value.
        private static object CopyValue(object value, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return value is Object o && map != null && map.TryGetValue(o, out var m) ? m : value;
            if (t == typeof(string)) return value ?? "";
            if (t.IsPrimitive || t.IsEnum) return value;
            if (t.IsArray)
            {
                var e = t.GetElementType();
                var src = (Array)value;
                var arr = Array.CreateInstance(e, src?.Length ?? 0);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), e, map, depth), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                if (value != null)
                {
                    foreach (var x in (IList)value) list.Add(CopyValue(x, t.GetGenericArguments()[0], map, depth));
                }
                return list;
            }
            if (depth >= 10) return value;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null || t.IsValueType
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            if (value != null) CopyFields(value, copy, t, map, depth + 1);
            return copy;
        }
    }
}
