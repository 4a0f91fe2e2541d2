// Stand-in for Unity's Object (UnityEngine): names, "== null" after Destroy, Destroy, Instantiate (deep clone), Find*.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        internal string nm = "";

        public string name
        {
            get { Component c = this as Component; return c != null && !ReferenceEquals(c.go, null) ? c.go.nm : nm; }
            set { Component c = this as Component; if (c != null && !ReferenceEquals(c.go, null)) c.go.nm = value; else nm = value; }
        }

        public override int GetHashCode() { return id; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null)) return false;
            return this == o;
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object x, Object y)
        {
            bool dx = Dead(x), dy = Dead(y);
            if (dx || dy) return dx && dy;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            // A zero-delay Destroy called outside Step destroys at once, and only calls made
            // inside a frame wait for its end. Unity always delays destruction until after the
            // current Update loop.
            if (t <= 0f && !Engine.inFrame) Engine.DestroyNow(obj);
            else Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Engine.time + Math.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.DestroyNow(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target is Component ? ((Component)target).go : null);
            if (!ReferenceEquals(g, null)) g.tr.root.go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in FindObjectsOfType(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject g in Engine.objects) if (!g.destroyed && g.activeInHierarchy) list.Add(g);
                return list.ToArray();
            }
            foreach (Component c in Engine.components)
                if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) list.Add(c);
            return list.ToArray();
        }

        // ---- Instantiate: deep clone of the object tree with the components' field values ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Clone(original, null);
            GameObject g = o as GameObject ?? (o is Component ? ((Component)o).go : null);
            // The clone has already been activated here, so its Awake and OnEnable saw the
            // original's position and rotation. In Unity, Instantiate applies the given position
            // and rotation before Awake runs.
            if (!ReferenceEquals(g, null)) { g.tr.position = position; g.tr.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        static Object Clone(Object original, Transform parent)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            // An Object that is neither a GameObject nor a Component is copied shallowly, so its
            // reference fields share the original's objects. Unity copies its serialized data
            // instead.
            if (ReferenceEquals(src, null)) return (Object)original.MemberwiseClone();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> pairs = new List<Component>();
            GameObject root = CloneTree(src, map, pairs);
            root.nm = src.nm + "(Clone)";
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            if (!ReferenceEquals(parent, null)) root.tr.SetParentSilent(parent);
            if (root.activeInHierarchy) Engine.Activate(root);
            foreach (Object o in map.Values) if (o is GameObject) ((GameObject)o).live = root.activeInHierarchy;
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
        {
            GameObject g = new GameObject(src.nm);
            g.selfActive = src.selfActive;
            g.layerValue = src.layerValue;
            g.tag = src.tag;
            g.autoFill = src.autoFill;
            g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                n.wirePending = c.wirePending;
                if (n is Behaviour) ((Behaviour)n).en = ((Behaviour)c).en;
                g.comps.Add(n);
                Engine.components.Add(n);
                map[c] = n;
                pairs.Add(c); pairs.Add(n);
            }
            foreach (Transform child in src.tr.kids.ToArray())
            {
                if (child.go.destroyed) continue;
                GameObject k = CloneTree(child.go, map, pairs);
                k.tr.par = g.tr;
                g.tr.kids.Add(k.tr);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t.Assembly != typeof(object).Assembly && !Engine.IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field not marked [NonSerialized] is copied, including private fields
                    // without [SerializeField]. Unity's Instantiate copies only serialized fields,
                    // so such private fields keep the clone's initial values there.
                    if (f.IsNotSerialized) continue;
                    object v = f.GetValue(from);
                    if (Skip(v)) continue;
                    f.SetValue(to, Remap(v, map, 0));
                }
            }
        }

        // Delegates and collections other than arrays and List<> keep the clone's own initial value.
        static bool Skip(object v)
        {
            if (v == null) return false;
            Type t = v.GetType();
            if (v is Delegate) return true;
            return t.Namespace != null && t.Namespace.StartsWith("System.Collections") && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null)) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) n.Add(Remap(e, map, depth + 1));
                return n;
            }
            if (t.IsSerializable && t.Assembly != typeof(object).Assembly && depth < 7)
            {
                object n = Engine.memberwiseClone.Invoke(v, null);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !Skip(f.GetValue(v))) f.SetValue(n, Remap(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
