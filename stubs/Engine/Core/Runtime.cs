// Stand-in for the Unity engine's player loop: frames, lifecycle messages, coroutines, Invoke, Destroy, Instantiate, scenes and output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Runtime
    {
        public const float FrameTime = 1f / 30f;
        public static TextWriter Out = Console.Out;
        public static readonly List<string> Errors = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Component> pending = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static bool holdAwake;
        internal static string activeScene = "";

        internal class Timer { public float at; public bool scaled; public Action action; public MonoBehaviour owner; }

        #region Output
        public static void Print(string line) => Out.WriteLine(line);
        public static string StripTags(string s) => s == null ? "" : Regex.Replace(s, "<[^<>]*>", "");
        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        #endregion

        #region Scenes
        public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }

        /// <summary>
        /// Replaces the scene at once, within this call, while Unity's SceneManager.LoadScene
        /// finishes in the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(root);
            activeScene = name;
            holdAwake = true;
            try { scenes[name](); }
            finally { holdAwake = false; }
            List<Component> created = pending.ToList();
            pending.Clear();
            foreach (Component c in created) if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
        }

        /// <summary>Destroys everything and clears the engine's state (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(root);
            objects.Clear(); components.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear(); loads.Clear(); nextFrame.Clear();
            pending.Clear(); touching.Clear(); Errors.Clear();
            activeScene = "";
            Time.Reset();
            Input.touches = new Touch[0];
            PlayerPrefs.DeleteAll();
            Facebook.Unity.AccessToken.CurrentAccessToken = null;
        }
        #endregion

        #region Frames
        public static void NextFrame(Action action) => nextFrame.Add(action);

        public static void RunFor(float seconds)
        {
            for (int i = 0, n = Mathf.CeilToInt(seconds / FrameTime - 0.001f); i < n; i++) Step();
        }

        /// <summary>
        /// Every step advances time by the fixed FrameTime and never calls FixedUpdate, which Unity
        /// calls on its own fixed timestep.
        /// </summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            List<Action> actions = nextFrame.ToList();
            nextFrame.Clear();
            foreach (Action a in actions) Guard(a);
            foreach (AsyncOperation op in loads.ToList()) op.Tick();
            List<Behaviour> live = components.OfType<Behaviour>().ToList();
            foreach (Behaviour b in live) if (Eligible(b) && !b.started) Begin(b);
            foreach (Behaviour b in live) if (b.started && Eligible(b)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList()) if (!(c.wait is WaitForEndOfFrame) && c.lastFrame < Time.frameCount && Ready(c)) Advance(c);
            foreach (Timer t in timers.ToList())
                if ((t.scaled ? Time.time : Time.unscaledTime) >= t.at - 1e-4f && timers.Remove(t) && (t.owner == null || !t.owner.destroyed)) Guard(t.action);
            // Start comes before a behaviour's first Update or LateUpdate, whichever is first.
            foreach (Behaviour b in live) if (Eligible(b)) { if (!b.started) Begin(b); if (Eligible(b)) Call(b, "LateUpdate"); }
            foreach (Coroutine c in coroutines.ToList()) if (c.wait is WaitForEndOfFrame) Advance(c);
            CheckTriggers();
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void Begin(Behaviour b)
        {
            b.started = true;
            if (Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        static bool Eligible(Behaviour b) => !b.destroyed && b.awoken && b.enabledValue && b.gameObject.activeInHierarchy;

        internal static void Schedule(float delay, Action action, bool scaled, MonoBehaviour owner = null) =>
            timers.Add(new Timer { at = (scaled ? Time.time : Time.unscaledTime) + delay, scaled = scaled, action = action, owner = owner });

        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string line = "[error] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Errors.Add(line);
            Print(line);
        }
        #endregion

        #region Messages
        internal static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static object Call(object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static void Send(GameObject go, string name, params object[] args)
        {
            // Skips disabled behaviours here, while Unity still sends trigger messages to disabled
            // MonoBehaviours.
            foreach (Component c in go.components.ToList()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Call(c, name, args);
        }
        #endregion

        #region Lifecycle
        internal static void Created(Component c)
        {
            components.Add(c);
            if (holdAwake) pending.Add(c);
            else if (c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabledValue && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void SetEnabledState(Behaviour b, bool on)
        {
            if (on == b.enabledCalled) return;
            b.enabledCalled = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool on)
        {
            foreach (GameObject g in Descendants(go, false, true))
                foreach (Component c in g.components.ToList())
                {
                    if (on) { if (!holdAwake && g.activeInHierarchy) Activate(c); }
                    else
                    {
                        if (c is Behaviour b && b.enabledCalled) SetEnabledState(b, false);
                        if (c is MonoBehaviour mb) StopCoroutines(mb);
                    }
                }
        }

        internal static IEnumerable<GameObject> Descendants(GameObject go, bool includeInactive, bool fromInactiveRoot = false)
        {
            if (!includeInactive && !fromInactiveRoot && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform t in go.transform.children.ToList())
                if (includeInactive || t.gameObject.activeSelf)
                    foreach (GameObject g in Descendants(t.gameObject, includeInactive, true)) yield return g;
        }

        internal static IEnumerable<Component> AllComponents() => components.Where(c => !c.destroyed);
        public static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Descendants(go, true).ToList();
                foreach (GameObject g in all)
                    foreach (Component c in g.components) if (c is Behaviour b && b.enabledCalled) SetEnabledState(b, false);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToList()) DestroyComponent(c);
                foreach (GameObject g in all) { g.destroyed = true; objects.Remove(g); }
                go.transform.parentValue?.children.Remove(go.transform);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enabledCalled) SetEnabledState(b, false);
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Call(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb); timers.RemoveAll(x => x.owner == mb); }
            c.destroyed = true;
            components.Remove(c);
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(x => x.owner == owner).ToList()) { c.stopped = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= c.resumeAt - 1e-4f;
                case WaitUntil w: return w.predicate();
                case Coroutine inner: return inner.done || inner.stopped;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            while (!c.stopped)
            {
                if (c.owner.destroyed) { c.stopped = true; break; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); c.stopped = true; break; }
                if (c.stopped) break;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; break; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                if (y is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                if (Ready(c) && !(y is WaitForEndOfFrame) && (y is Coroutine || y is WaitUntil || y is AsyncOperation) && y != null) continue;
                return;
            }
            coroutines.Remove(c);
        }
        #endregion

        #region Serialized fields and Instantiate
        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }

        static bool IsPlainSerializable(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
            && t != typeof(string) && !t.IsArray && t.GetConstructor(Type.EmptyTypes) != null;

        /// <summary>Gives null serialized strings, arrays, Lists and [Serializable] classes an empty value, as the engine's serializer does.</summary>
        internal static void FillSerialized(object obj, int depth = 0)
        {
            // Stops after nesting depth 6 here, where Unity's serializer allows ten levels.
            if (depth > 6 || obj.GetType().Assembly == typeof(Runtime).Assembly) return;
            foreach (FieldInfo f in Fields(obj.GetType(), typeof(MonoBehaviour)).Where(IsSerialized))
            {
                object v = f.GetValue(obj);
                Type t = f.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (IsPlainSerializable(t)) v = Activator.CreateInstance(t);
                    if (v != null) f.SetValue(obj, v);
                }
                if (v != null && IsPlainSerializable(t) && t.Assembly != typeof(Runtime).Assembly) FillSerialized(v, depth + 1);
            }
        }

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                Type engineStop = to is MonoBehaviour ? typeof(MonoBehaviour) : to is Behaviour ? typeof(Behaviour) : typeof(Component);
                bool engine = to.GetType().Assembly == typeof(Runtime).Assembly;
                foreach (FieldInfo f in Fields(to.GetType(), engineStop))
                    if (engine || IsSerialized(f)) f.SetValue(to, Copy(f.GetValue(from), map));
                if (from is Behaviour fb) ((Behaviour)to).enabledValue = fb.enabledValue;
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach ((Component from, Component to) in pairs) Created(to);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform st = source.transform, ct = copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr)
            {
                cr.anchorMin = sr.anchorMin; cr.anchorMax = sr.anchorMax; cr.pivot = sr.pivot; cr.sizeDelta = sr.sizeDelta;
            }
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.parentValue = ct;
                ct.children.Add(cc.transform);
            }
            return copy;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || v is Delegate) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) n.Add(Copy(x, map));
                return n;
            }
            if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                foreach (FieldInfo f in Fields(t, null)) if (!f.IsStatic && !f.IsNotSerialized) f.SetValue(n, Copy(f.GetValue(v), map));
                return n;
            }
            return v;
        }
        #endregion

        #region Triggers
        /// <summary>
        /// Runs once per frame after LateUpdate and compares axis-aligned bounds, with no Rigidbody
        /// needed; Unity detects triggers in the physics step before Update, from the colliders'
        /// real shapes, and only when one side has a Rigidbody.
        /// </summary>
        static void CheckTriggers()
        {
            List<Collider> all = components.OfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].bounds.Intersects(all[j].bounds))
                        now.Add((all[i], all[j]));
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p))) { Send(a.gameObject, "OnTriggerEnter", b); Send(b.gameObject, "OnTriggerEnter", a); }
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p))) { if (a) Send(a.gameObject, "OnTriggerExit", b); if (b) Send(b.gameObject, "OnTriggerExit", a); }
            touching = now;
        }
        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done, stopped;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
}
