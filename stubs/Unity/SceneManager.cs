// Stands in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): scenes are builders that the
// host registers by build index and name. LoadScene takes effect at the start of the next frame: the scene's objects
// are destroyed (but those kept by DontDestroyOnLoad) and the builder makes the new ones. LoadSceneAsync does the same
// once its loading time has passed (LoadSeconds of real time, as reading a scene from storage takes), so the old
// scene's coroutines (a loading screen's downloads) go on meanwhile.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int index;
        internal string sceneName;
        internal bool loaded;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public static bool operator ==(Scene a, Scene b) { return a.index == b.index && a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object o) { return o is Scene && this == (Scene)o; }
        public override int GetHashCode() { return index; }
    }

    public static class SceneManager
    {
        class Entry { public int index; public string name; public Action build; }
        class Load { public Entry scene; public LoadSceneMode mode; public AsyncOperation op; public DateTime readyAt; }
        public const float LoadSeconds = 2f;
        static readonly List<Entry> scenes = new List<Entry>();
        static readonly List<Load> pending = new List<Load>();
        static Scene active = new Scene { index = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void Register(int index, string name, Action build)
        {
            scenes.RemoveAll(s => s.index == index);
            scenes.Add(new Entry { index = index, name = name, build = build });
        }

        internal static void Clear()
        {
            scenes.Clear();
            pending.Clear();
            active = new Scene { index = -1 };
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() { return active; }

        static Entry Find(int index, string name)
        {
            Entry e = scenes.FirstOrDefault(s => name != null ? s.name == name || s.name.EndsWith("/" + name) : s.index == index);
            if (e == null) Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
            return e;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(Find(sceneBuildIndex, null), mode, 0); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(Find(-1, sceneName), mode, 0); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(Find(sceneBuildIndex, null), mode, LoadSeconds); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(Find(-1, sceneName), mode, LoadSeconds); }

        static AsyncOperation Queue(Entry e, LoadSceneMode mode, float seconds)
        {
            if (e == null) return null;
            Load l = new Load { scene = e, mode = mode, op = new AsyncOperation(), readyAt = DateTime.UtcNow.AddSeconds(seconds) };
            pending.Add(l);
            return l.op;
        }

        // at the start of a frame: the queued loads whose activation is allowed (in order) take place
        internal static void LoadPending()
        {
            foreach (Load w in pending)
                w.op.progressValue = Math.Min(0.9f, 0.9f * (float)(1 - (w.readyAt - DateTime.UtcNow).TotalSeconds / LoadSeconds));
            while (pending.Count > 0 && pending[0].op.allowSceneActivation && DateTime.UtcNow >= pending[0].readyAt)
            {
                Load l = pending[0];
                pending.RemoveAt(0);
                if (l.mode == LoadSceneMode.Single)
                {
                    Engine.UnloadScene();
                    active = new Scene { index = l.scene.index, sceneName = l.scene.name, loaded = true };
                }
                Debug.Log("Scene loaded: " + l.scene.index + " " + l.scene.name);
                l.scene.build?.Invoke();
                l.op.Complete();
                sceneLoaded?.Invoke(new Scene { index = l.scene.index, sceneName = l.scene.name, loaded = true }, l.mode);
            }
        }
    }
}
