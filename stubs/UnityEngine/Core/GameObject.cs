// Stand-in for Unity's GameObject (UnityEngine): components, active state, lookups; placeholders answer lookups by adding.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool selfActive = true;
        internal bool isAsset;      // a prefab blank from Resources: never in the scene
        internal bool keepOnLoad;   // DontDestroyOnLoad
        internal bool autoFill;     // scene placeholder / prefab blank: lookups add what is missing
        internal bool live;         // a prefab clone made active: what a lookup adds was awake from Instantiate, as in Unity
        internal int layerValue;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            nm = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            Engine.objects.Add(this);
            Engine.components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get { return layerValue; } set { layerValue = value; } }
        /// <summary>
        /// Any string is accepted as a tag. Unity throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value; } }
        public bool CompareTag(string tag) { return tagValue == tag; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; !ReferenceEquals(t, null); t = t.par)
                    if (!t.go.selfActive || t.go.isAsset) return false;
                return true;
            }
        }

        // Active by the selfActive chain, also inside a prefab blank.
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = tr; !ReferenceEquals(t, null); t = t.par) if (!t.go.selfActive) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
            {
                Debug.LogError("AddComponent: cannot add " + type.Name + " to " + nm);
                return null;
            }
            // [RequireComponent] attributes are not honoured here. Unity first adds the components
            // a type requires.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.components.Add(c);
            if (type.Assembly != typeof(Object).Assembly) { c.wirePending = true; Engine.Wire(c, activeInHierarchy || autoFill); }
            if (activeInHierarchy && c is MonoBehaviour) Engine.Awaken((MonoBehaviour)c);
            return c;
        }

        internal Component Own(Type type)
        {
            foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        // A placeholder answers for what it lacks as the scene object would: with an ancestor's (a root it
        // stands for, such as the UI root), else by adding it.
        internal Component OwnOrFill(Type type)
        {
            Component c = Own(type);
            if (ReferenceEquals(c, null) && autoFill && !ReferenceEquals(tr.par, null))
                c = tr.par.go.GetComponentInParent(type);
            if (ReferenceEquals(c, null) && autoFill && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                c = AddComponent(type);
                if (live && !activeInHierarchy && c is MonoBehaviour) Engine.AwakeOnly((MonoBehaviour)c);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)OwnOrFill(typeof(T)); }
        public Component GetComponent(Type type) { return OwnOrFill(type); }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in comps) if (!c.destroyed && c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        internal void Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (!includeInactive && !ActiveInTree) return;
            foreach (Component c in comps)
                if (!c.destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
            foreach (Transform k in tr.kids.ToArray())
            {
                k.go.Collect(type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : OwnOrFill(type);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), includeInactive, found, false);
            T[] r = new T[found.Count];
            for (int i = 0; i < r.Length; i++) r[i] = (T)(object)found[i];
            return r;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            // Inactive objects on the parent chain are searched too. Unity's
            // GetComponentInParent() skips components on inactive GameObjects.
            for (Transform t = tr; !ReferenceEquals(t, null); t = t.par)
            {
                Component c = t.go.Own(type);
                if (!ReferenceEquals(c, null)) return c;
            }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            // When no behaviour has the method, nothing happens. Unity's default
            // SendMessageOptions.RequireReceiver logs an error in that case.
            foreach (Component c in comps.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (ReferenceEquals(mb, null) || mb.destroyed) continue;
                if (Engine.FindMethod(mb.GetType(), methodName, 1) != null) Engine.Call(mb, methodName, value);
                else if (Engine.FindMethod(mb.GetType(), methodName, 0) != null) Engine.Call(mb, methodName);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject g in Engine.objects.ToArray())
                    if (!g.destroyed && ReferenceEquals(g.tr.par, null) && g.nm == parts[0] && g.activeInHierarchy)
                    {
                        if (parts.Length == 1) return g;
                        Transform t = g.tr.Find(parts[1]);
                        if (!ReferenceEquals(t, null) && t.go.activeInHierarchy) return t.go;
                    }
                return null;
            }
            foreach (GameObject g in Engine.objects.ToArray())
                if (!g.destroyed && g.nm == name && g.activeInHierarchy) return g;
            return null;
        }
    }
}
