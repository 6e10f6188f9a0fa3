// Stands in for UnityEngine.GameObject: active state, tag, layer, components, Find/FindWithTag.
// Stand-in only: IsPlaceholder marks an object made for a scene reference the scene data would have set;
// GetComponent/GetComponentInChildren on it add a blank component the first time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject constructing;
        internal readonly List<Component> components = new List<Component>();
        bool activeFlag = true;
        internal bool keepOnLoad;
        internal GameObject placeholderOwner;
        public bool IsPlaceholder { get; internal set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddRaw(typeof(Transform));
            Engine.Track(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = components.Count > 0 ? transform : null; t != null; t = t.parent)
                    if (!t.gameObject.activeFlag) return false;
                return !destroyed;
            }
        }
        public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }

        internal void SetActiveRaw(bool value) { activeFlag = value; }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        internal Component AddRaw(Type t)
        {
            GameObject prev = constructing;
            constructing = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(t, true);
                c.go = this;
                components.Add(c);
                return c;
            }
            finally { constructing = prev; }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t)) return transform.GetType() == t ? transform : ReplaceTransform(t);
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && FindComponent(need) == null) AddComponent(need);
            Component c = AddRaw(t);
            Engine.FillPlaceholders(c);
            Engine.Added(c);
            return c;
        }

        internal Transform ReplaceTransform(Type t)
        {
            Transform old = transform;
            components.RemoveAt(0);
            Transform nt = (Transform)AddRaw(t);
            components.RemoveAt(components.Count - 1);
            components.Insert(0, nt);
            nt.TakeOver(old);
            old.destroyed = true;
            return nt;
        }

        internal Component FindComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        // A placeholder carries whatever component is asked of it.
        Component OrBlank(Component c, Type t)
        {
            if (c != null || !IsPlaceholder || destroyed || t.IsAbstract || t.IsInterface || !typeof(Component).IsAssignableFrom(t)) return c;
            return AddComponent(t);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t) { return OrBlank(FindComponent(t), t); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public Component[] GetComponents(Type t) { return components.Where(t.IsInstanceOfType).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type t) { return GetComponentInChildren(t, false); }
        public Component GetComponentInChildren(Type t, bool includeInactive)
        {
            return OrBlank(Walk(includeInactive).SelectMany(g => g.components).FirstOrDefault(t.IsInstanceOfType), t);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Walk(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> all = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) all.AddRange(t.gameObject.components.OfType<T>());
            return all.ToArray();
        }

        // this object and its descendants, depth first (active ones only unless includeInactive)
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform c in transform.children.ToArray())
                foreach (GameObject g in c.gameObject.Walk(includeInactive)) yield return g;
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                any |= Engine.Call(mb, methodName, value, true);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject g in Walk(false).ToArray()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.LiveObjects())
            {
                if (root.transform.parent != null || root.IsPlaceholder || !root.activeInHierarchy) continue;
                foreach (GameObject g in root.Walk(false))
                    if (g.name == path[path.Length - 1] && PathMatches(g, path, name.StartsWith("/"))) return g;
            }
            return null;
        }
        static bool PathMatches(GameObject g, string[] path, bool fromRoot)
        {
            Transform t = g.transform;
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i]) return false;
            return !fromRoot || t == null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }


        internal override void DestroyNow() { Engine.DestroyGameObject(this); }
    }

}
