// Stand-in only (no Unity counterpart): the engine loop that the host and tests drive. Keeps the live objects,
// calls MonoBehaviour callbacks by reflection, runs frames of 1/30 s of game time, and fills scene references
// with placeholders (the scene data is absent).
#pragma warning disable SYSLIB0050 // Unity's [Serializable] and [NonSerialized] marks decide what is copied
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        internal enum Phase { None, Start, FixedUpdate, Update, LateUpdate, OnGUI, EndOfFrame }
        internal static Phase phase;

        static List<GameObject> objects = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        class Invocation { public MonoBehaviour mb; public string method; public float at, rate; }
        static List<Invocation> invokes = new List<Invocation>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }
        /// <summary>Runs at the start of each frame, before input is taken (the host feeds input here).</summary>
        public static event Action BeforeFrame;
        /// <summary>Raised by Reset so that other stand-ins drop their state.</summary>
        public static event Action Resetting;
        /// <summary>Exceptions thrown by callbacks and coroutines (each is also logged, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            doomed = new List<KeyValuePair<Object, float>>();
            invokes = new List<Invocation>();
            Coroutines.Clear();
            SceneManager.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Screen.Reset();
            Application.Reset();
            QuitRequested = false;
            BeforeFrame = null;
            Errors.Clear();
            phase = Phase.None;
            Resetting?.Invoke();
        }

        public static void RegisterScene(int index, string name, Action build) { SceneManager.Register(index, name, build); }

        public static void Frames(int n) { for (int i = 0; i < n && !QuitRequested; i++) Frame(); }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        public static void Frame()
        {
            BeforeFrame?.Invoke();
            Time.Advance();
            Input.NextFrame();
            SceneManager.LoadPending();
            phase = Phase.Start;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start", null, false); }
            phase = Phase.FixedUpdate;
            Each("FixedUpdate");
            phase = Phase.Update;
            Each("Update");
            Coroutines.Resume(Phase.Update);
            RunInvokes();
            phase = Phase.LateUpdate;
            Each("LateUpdate");
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (Time.time >= d.Value - 1e-4f) { doomed.Remove(d); if (d.Key) d.Key.DestroyNow(); }
            phase = Phase.OnGUI;
            foreach (EventType e in new[] { EventType.Layout, EventType.Repaint }) { Event.current.type = e; Each("OnGUI"); }
            phase = Phase.EndOfFrame;
            Coroutines.Resume(Phase.EndOfFrame);
            phase = Phase.None;
        }

        static void Each(string callback)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, callback, null, false);
        }

        /// <summary>The device pauses or resumes the app: OnApplicationFocus/OnApplicationPause on active behaviours.</summary>
        public static void SetPaused(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.isActiveAndEnabled && !mb.destroyed)
                {
                    Call(mb, "OnApplicationFocus", !paused, true);
                    Call(mb, "OnApplicationPause", paused, true);
                }
        }

        internal static void QuitCallbacks()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed) Call(mb, "OnApplicationQuit", null, false);
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Debug.LogException(e);
        }

        // ---- objects ----
        internal static void Track(GameObject g) { objects.Add(g); }
        internal static GameObject[] LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            Awake(mb);
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null, false);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null, false);
        }

        // g's active-in-hierarchy state flipped: its subtree's behaviours wake/enable or disable
        internal static void ActivationChanged(GameObject g, bool nowActive)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                if (nowActive) { Awake(mb); if (mb.enabled && !mb.destroyed && g.activeInHierarchy) Call(mb, "OnEnable", null, false); }
                else { if (mb.enabled && mb.awoken) Call(mb, "OnDisable", null, false); Coroutines.Stop(mb, c => true); }
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf && !child.gameObject.destroyed) ActivationChanged(child.gameObject, nowActive);
        }

        internal static void EnabledChanged(Behaviour b, bool on)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null) return;
            if (on) { Awake(mb); Call(mb, "OnEnable", null, false); }
            else if (mb.awoken) Call(mb, "OnDisable", null, false);
        }

        internal static void ScheduleDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyGameObject(GameObject g)
        {
            if (g.destroyed) return;
            GameObject[] tree = g.Walk(true).ToArray();
            if (g.activeInHierarchy)
                foreach (GameObject x in tree.Where(x => x.activeInHierarchy).ToArray())
                    foreach (MonoBehaviour mb in x.components.OfType<MonoBehaviour>().ToArray())
                        if (mb.enabled && mb.awoken) Call(mb, "OnDisable", null, false);
            foreach (GameObject x in tree)
                foreach (MonoBehaviour mb in x.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.awoken) Call(mb, "OnDestroy", null, false);
            Transform p = g.transform.parent;
            if (p != null) p.children.Remove(g.transform);
            foreach (GameObject x in tree)
            {
                x.destroyed = true;
                foreach (Component c in x.components) c.destroyed = true;
            }
            objects.RemoveAll(x => x.destroyed);
            behaviours.RemoveAll(x => x.destroyed);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed || c.gameObject == null) return;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                if (mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable", null, false);
                Call(mb, "OnDestroy", null, false);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
            if (mb != null) behaviours.Remove(mb);
        }

        // ---- callbacks by reflection ----
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type t, string name)
        {
            string key = t.FullName + "::" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        // Calls mb's method by name (with arg if it takes one); a returned IEnumerator runs as a coroutine.
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            try
            {
                object r = m.Invoke(mb, ps.Length == 1 ? new[] { Convert(arg, ps[0].ParameterType) } : null);
                if (r is IEnumerator && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)r);
            }
            catch (Exception e) { Report(e); }
            return true;
        }

        static object Convert(object arg, Type t)
        {
            if (arg == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(arg)) return arg;
            if (t.IsEnum) return Enum.Parse(t, arg.ToString());
            return System.Convert.ChangeType(arg, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new Invocation { mb = mb, method = method, at = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.mb == (object)mb && i.method == method);
        }
        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (!i.mb) { invokes.Remove(i); continue; }
                if (Time.time < i.at - 1e-4f || !i.mb.gameObject.activeInHierarchy) continue;
                if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                Call(i.mb, i.method, null, false);
            }
        }

        // ---- placeholders for the absent scene data ----
        const int MaxDepth = 6;
        static readonly List<Type> filling = new List<Type>();
        static GameObject fillOwner;

        /// <summary>A blank object of type t named name, as the placeholder rule makes it (null when none fits).</summary>
        public static object CreatePlaceholder(Type t, string name)
        {
            if (t == typeof(string)) return "";
            if (t == typeof(GameObject)) return NewPlaceholder(name);
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsAbstract || t.IsInterface || filling.Contains(t) || filling.Count >= MaxDepth) return null;
            if (typeof(Component).IsAssignableFrom(t)) return NewPlaceholder(name).AddComponent(t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                try { Object o = (Object)Activator.CreateInstance(t, true); o.name = name; return o; }
                catch (MissingMethodException) { return null; }
            }
            if (IsSerializableClass(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object o = Activator.CreateInstance(t, true);
                Fill(o);
                return o;
            }
            return null;
        }

        static GameObject NewPlaceholder(string name)
        {
            return new GameObject(name) { IsPlaceholder = true, placeholderOwner = fillOwner };
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsEngineType(Type t) { return (t.Namespace ?? "").StartsWith("UnityEngine"); }

        // The fields Unity would serialize: public or [SerializeField], not static, readonly, const or [NonSerialized];
        // fields of the engine's own classes are the stand-ins' (they set themselves up).
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (Type k = t; k != null && k != typeof(object) && !IsEngineType(k); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }

        internal static void FillPlaceholders(Component c)
        {
            if (IsEngineType(c.GetType())) return;
            GameObject prevOwner = fillOwner;
            fillOwner = c.gameObject;
            try { Fill(c); }
            finally { fillOwner = prevOwner; }
        }

        static void Fill(object target)
        {
            Type t = target.GetType();
            filling.Add(t);
            try
            {
                foreach (FieldInfo f in SerializedFields(t))
                {
                    object v = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (v == null) { v = CreatePlaceholder(ft, f.Name); if (v != null) f.SetValue(target, v); }
                    else if (v is Array && ft.GetArrayRank() == 1)
                    {
                        Array a = (Array)v;
                        for (int i = 0; i < a.Length; i++)
                            if (a.GetValue(i) == null) a.SetValue(CreatePlaceholder(ft.GetElementType(), f.Name), i);
                            else if (IsSerializableClass(ft.GetElementType()) && !filling.Contains(a.GetValue(i).GetType())) Fill(a.GetValue(i));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList l = (IList)v;
                        Type et = ft.GetGenericArguments()[0];
                        for (int i = 0; i < l.Count; i++)
                            if (l[i] == null) l[i] = CreatePlaceholder(et, f.Name);
                            else if (IsSerializableClass(et) && !filling.Contains(l[i].GetType())) Fill(l[i]);
                    }
                    else if (IsSerializableClass(ft) && !(v is Object) && !filling.Contains(v.GetType())) Fill(v);
                }
            }
            finally { filling.RemoveAt(filling.Count - 1); }
        }

        // Scene unload: whatever is not kept (DontDestroyOnLoad, or placeholders of kept objects) goes.
        internal static void UnloadScene()
        {
            foreach (GameObject g in LiveObjects())
                if (!g.destroyed && g.transform.parent == null && !Kept(g, 0)) DestroyGameObject(g);
        }

        static bool Kept(GameObject g, int depth)
        {
            GameObject root = g.transform.root.gameObject;
            if (root.keepOnLoad) return true;
            return root.IsPlaceholder && root.placeholderOwner != null && depth < 20 && !root.placeholderOwner.destroyed
                && Kept(root.placeholderOwner, depth + 1);
        }
    }
}
