// Stand-in for Unity's SceneManager and Scene (UnityEngine.SceneManagement): a scene is a builder the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string nm;
        public string name { get { return nm ?? ""; } }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Action<string> fallback;
        static string active;
        static string pending;
        static int due;
        static readonly List<AsyncOperation> waiting = new List<AsyncOperation>();

        /// <summary>Host hook: the builder that makes scene <paramref name="name"/>'s objects.</summary>
        public static void RegisterScene(string name, Action build) { builders[name] = build; }
        /// <summary>Host hook: the builder for scene names with no builder of their own.</summary>
        public static void RegisterDefaultScene(Action<string> build) { fallback = build; }

        // Outside a frame the load is done at once; inside one, at the start of the next frame (as Unity does).
        public static void LoadScene(string sceneName)
        {
            due = 0;
            if (Engine.inFrame) pending = sceneName; else Load(sceneName);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Loading takes a frame: a coroutine's "yield return null" from the caller's frame still runs in the old scene.
            AsyncOperation op = new AsyncOperation();
            pending = sceneName;
            due = Engine.frame + 2;
            waiting.Add(op);
            return op;
        }
        public static Scene GetActiveScene() { return new Scene { nm = active }; }

        internal static void RunPending()
        {
            if (pending == null || Engine.frame < due) return;
            string name = pending;
            pending = null;
            try { Load(name); } catch (Exception e) { Engine.LogException(e); }
            foreach (AsyncOperation op in waiting) op.done = true;
            waiting.Clear();
        }

        // Destroys every root object not kept by DontDestroyOnLoad, then calls the builder.
        static void Load(string name)
        {
            foreach (GameObject g in Engine.objects.ToArray())
                if (!g.destroyed && !g.isAsset && !g.keepOnLoad && ReferenceEquals(g.tr.par, null)) Engine.DestroyNow(g);
            Engine.pendingDestroy.RemoveAll(p => p.Key.destroyed);
            active = name;
            Action build;
            if (builders.TryGetValue(name, out build)) build();
            else if (fallback != null) fallback(name);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
        }

        internal static void Clear() { active = null; pending = null; due = 0; waiting.Clear(); }
    }
}
