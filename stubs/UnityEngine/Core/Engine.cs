// Stand-in for Unity's player loop (UnityEngine): the host steps frames; life-cycle messages, coroutines, Invoke, Time, scene wiring.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool inFrame, inFixed;
        internal static double time, dt = 1.0 / 30, udt = 1.0 / 30, fixedTime;
        internal static int frame, pendingRequests;

        /// <summary>Unscaled seconds one Step advances (default 1/30).</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>Exceptions thrown by game code inside messages, coroutines and Invoke (logged, as Unity does, then kept here).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs an action on the main thread at the start of the next frame (thread-safe).</summary>
        public static void Post(Action a) { posted.Enqueue(a); }

        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Steps until cond() holds or maxFrames have run; returns cond(). Waits a little while HTTP requests are in flight.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                if (pendingRequests > 0 || !posted.IsEmpty) Thread.Sleep(2);
                Step();
            }
            return cond();
        }

        /// <summary>One frame: posted actions, scene load, Start, FixedUpdate, Update, Invoke, coroutines, engine parts, LateUpdate, end of frame, destroys.</summary>
        public static void Step()
        {
            inFrame = true;
            try
            {
                frame++;
                udt = FrameTime;
                dt = FrameTime * Time.scale;
                time += dt;
                Input.BeginFrame();
                Action a;
                while (posted.TryDequeue(out a)) Guard(a);
                SceneManager.RunPending();
                RunStarts();
                while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
                {
                    fixedTime += Time.fixedDeltaTime;
                    inFixed = true;
                    try { Each("FixedUpdate"); } finally { inFixed = false; }
                }
                Each("Update");
                RunInvokes();
                foreach (Coroutine co in coroutines.ToArray())
                {
                    if (co.done) continue;
                    if (!Alive(co.owner)) { co.done = true; continue; }
                    if (co.stepFrame == frame || co.wait is WaitForEndOfFrame) continue;
                    if (Ready(co)) Advance(co);
                }
                foreach (Component c in components.ToArray())
                {
                    if (c.destroyed || !c.go.activeInHierarchy || c is Behaviour && !((Behaviour)c).en) continue;
                    try { c.EngineUpdate((float)dt); } catch (Exception e) { LogException(e); }
                }
                Each("LateUpdate");
                foreach (Coroutine co in coroutines.ToArray())
                    if (!co.done && co.wait is WaitForEndOfFrame) { if (Alive(co.owner)) Advance(co); else co.done = true; }
                for (bool any = true; any;)
                {
                    any = false;
                    foreach (KeyValuePair<Object, double> p in pendingDestroy.ToArray())
                        if (p.Value <= time + 1e-6) { pendingDestroy.Remove(p); DestroyNow(p.Key); any = true; }
                }
                coroutines.RemoveAll(co => co.done);
                components.RemoveAll(c => c.destroyed);
                objects.RemoveAll(g => g.destroyed);
            }
            finally { inFrame = false; }
        }

        /// <summary>Sends OnApplicationPause(paused) to every behaviour of active objects.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null) && mb.awoken && Alive(mb)) Call(mb, "OnApplicationPause", paused);
            }
        }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too) and clears queues, time, input and caches. Registered scene builders stay.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && ReferenceEquals(g.tr.par, null)) DestroyNow(g);
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            // After Reset the random sequence is the same on every run. Unity seeds Random
            // differently each time the player starts.
            Random.InitState(12345);
            Action a;
            while (posted.TryDequeue(out a)) { }
            inFrame = inFixed = false;
            time = fixedTime = 0;
            dt = udt = 1.0 / 30;
            frame = pendingRequests = 0;
            FrameTime = 1f / 30f;
            QuitRequested = false;
            Exceptions.Clear();
            Time.scale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Input.Clear();
            Resources.Clear();
            SceneManager.Clear();
        }

        // ---- life cycle ----
        internal static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.go.activeInHierarchy; }
        internal static bool IsCoreType(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(Transform);
        }

        static void Each(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null) || !mb.started || !mb.en || !Alive(mb)) continue;
                if (FindMethod(mb.GetType(), message, 0) != null) Call(mb, message);
            }
        }

        static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null) || !mb.awoken || mb.started || !mb.en || !Alive(mb)) continue;
                    mb.started = true;
                    any = true;
                    IEnumerator r = Call(mb, "Start") as IEnumerator;
                    if (r != null) mb.StartCoroutine(r);
                }
            }
        }

        // Awake (once, after the scene wiring) then OnEnable.
        internal static void Awaken(MonoBehaviour mb)
        {
            AwakeOnly(mb);
            if (mb.en && Alive(mb)) Enable(mb);
        }
        internal static void AwakeOnly(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            if (mb.wirePending) Wire(mb, true);
            mb.awoken = true;
            Call(mb, "Awake");
        }
        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnabled) return;
            mb.onEnabled = true;
            Call(mb, "OnEnable");
        }
        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        static List<GameObject> Tree(GameObject g, bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(g.tr);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.go.destroyed || activeOnly && !t.go.selfActive && t.go != g) continue;
                list.Add(t.go);
                for (int i = t.kids.Count - 1; i >= 0; i--) stack.Push(t.kids[i]);
            }
            return list;
        }

        internal static void Activate(GameObject g)
        {
            foreach (GameObject o in Tree(g, true))
                foreach (Component c in o.comps.ToArray())
                    if (c is MonoBehaviour && !c.destroyed && o.activeInHierarchy) Awaken((MonoBehaviour)c);
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (GameObject o in Tree(g, true))
                foreach (Component c in o.comps.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null)) continue;
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            if (!ReferenceEquals(g, null))
            {
                List<GameObject> all = Tree(g, false);
                foreach (GameObject x in all)
                    foreach (Component c in x.comps.ToArray()) Retire(c);
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.comps) c.destroyed = true;
                }
                g.tr.SetParentSilent(null);
                return;
            }
            Component comp = o as Component;
            if (!ReferenceEquals(comp, null))
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component of " + comp.go.nm); return; }
                Retire(comp);
                comp.destroyed = true;
                comp.go.comps.Remove(comp);
                return;
            }
            o.destroyed = true;
        }
        static void Retire(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (ReferenceEquals(mb, null) || mb.destroyed) return;
            Disable(mb);
            mb.StopAllCoroutines();
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        // ---- messages by reflection (private or public, declared on the type or a base) ----
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
            methods[key] = m;
            return m;
        }
        internal static object Call(MonoBehaviour mb, string name) { return Invoke(mb, FindMethod(mb.GetType(), name, 0), null); }
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            return Invoke(mb, FindMethod(mb.GetType(), name, 1), new[] { arg });
        }
        static object Invoke(object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }
        static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }
        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.Out.WriteLine("Exception: " + e);
        }

        // ---- Invoke / InvokeRepeating ----
        internal sealed class Invocation
        {
            internal readonly MonoBehaviour owner;
            internal readonly string method;
            internal double due;
            internal readonly float rate;
            internal Invocation(MonoBehaviour owner, string method, float delay, float rate)
            {
                this.owner = owner; this.method = method; this.rate = rate; due = time + delay;
            }
        }
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.due > time + 1e-6) continue;
                if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        // ---- coroutines ----
        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w is WaitForSeconds) return time + 1e-6 >= co.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return true;
        }
        internal static void Advance(Coroutine co)
        {
            co.stepFrame = frame;
            co.wait = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; return; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
                co.wait = cur;
                if (cur is WaitForSeconds) co.resumeAt = time + ((WaitForSeconds)cur).seconds;
                return;
            }
        }

        // ---- scene wiring: null Inspector fields get blank placeholders; strings, arrays, Lists, [Serializable] classes get empty values ----
        internal static void Wire(Component c, bool full)
        {
            bool pending = false;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (f.IsDefined(typeof(HideInInspector), true)) continue;
                    Type ft = f.FieldType;
                    int count;
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && ListCounts.TryGetValue(c.GetType().Name + "." + f.Name, out count))
                    {
                        System.Collections.IList list = (System.Collections.IList)(f.GetValue(c) ?? Activator.CreateInstance(ft));
                        for (int i = list.Count; i < count; i++) list.Add(Element(c, f.Name + i, ft.GetGenericArguments()[0]));
                        f.SetValue(c, list);
                    }
                    if (f.GetValue(c) != null) continue;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && ft.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(ft)
                        && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject)) f.SetValue(c, Placeholder(c, f.Name));
                    else if (ft == typeof(Transform)) f.SetValue(c, Placeholder(c, f.Name).tr);
                    else if (typeof(Component).IsAssignableFrom(ft))
                    {
                        // An unassigned component field takes the nearest matching component on
                        // this object or one of its parents. In Unity such a field stays null.
                        Component found = c.go.GetComponentInParent(ft);
                        if (!ReferenceEquals(found, null)) f.SetValue(c, found);
                        else if (!full) pending = true;
                        else if (!ft.IsAbstract) f.SetValue(c, Placeholder(c, f.Name).AddComponent(ft));
                    }
                }
            }
            c.wirePending = pending;
        }
        /// <summary>The scene's list contents: "ComponentType.field" → how many entries the scene gives that List of objects.</summary>
        public static readonly Dictionary<string, int> ListCounts = new Dictionary<string, int>();
        static object Element(Component owner, string name, Type type)
        {
            GameObject g = Placeholder(owner, name);
            if (type == typeof(GameObject)) return g;
            return type == typeof(Transform) ? (object)g.tr : g.AddComponent(type);
        }
        static GameObject Placeholder(Component owner, string field)
        {
            GameObject g = new GameObject(owner.GetType().Name + "." + field);
            g.autoFill = true;
            g.tr.SetParentSilent(owner.go.tr);
            return g;
        }
    }

    public static class Time
    {
        internal static float scale = 1f;
        public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : (float)Engine.dt; } }
        public static float unscaledDeltaTime { get { return (float)Engine.udt; } }
        /// <summary>
        /// smoothDeltaTime here is the raw scaled frame delta. Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return (float)Engine.dt; } }
        public static int frameCount { get { return Engine.frame; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
    }
}
