// Stands in for UnityEngine.Object: names, instance ids, Unity's null (== null once destroyed),
// Destroy/DestroyImmediate, Instantiate (deep copy), DontDestroyOnLoad, FindObjectOfType.
#pragma warning disable SYSLIB0050 // Unity's [Serializable] and [NonSerialized] marks decide what is copied
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public class Object
    {
        static int nextId;
        int id = System.Threading.Interlocked.Increment(ref nextId);
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return id; }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        // Destroy takes effect at the end of the frame (after t seconds of game time).
        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!Dead(obj)) obj.DestroyNow(); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        internal virtual void DestroyNow() { destroyed = true; }

        // Assets copy shallowly; a stand-in asset holding mutable data overrides this.
        protected virtual Object CloneAsset() { Object o = (Object)MemberwiseClone(); o.id = System.Threading.Interlocked.Increment(ref nextId); return o; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original) { return Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = Cloner.Clone(src, parent, worldPositionStays);
            if (original is GameObject) return clone;
            return clone.GetComponents<Component>()[Array.IndexOf(src.GetComponents<Component>(), original)];
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object o = Instantiate(original, parent, false);
            Transform t = o is GameObject ? ((GameObject)o).transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}

namespace UnityEngine
{
    // Instantiate of a GameObject: a deep copy of its hierarchy; components' serialized fields are copied
    // (arrays, lists and [Serializable] classes anew) and references inside the copied hierarchy remapped.
    internal static class Cloner
    {
        static readonly HashSet<Type> baseTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static GameObject Clone(GameObject src, Transform parent, bool worldPositionStays)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<GameObject, GameObject>> pairs = new List<KeyValuePair<GameObject, GameObject>>();
            GameObject root = CopyTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            root.transform.SetParent(parent, false);
            if (parent == null || worldPositionStays) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            foreach (KeyValuePair<GameObject, GameObject> p in pairs)
            {
                if (p.Key.transform.GetType() != typeof(Transform)) p.Value.ReplaceTransform(p.Key.transform.GetType());
                map[p.Key.transform] = p.Value.transform;
                for (int i = 1; i < p.Key.components.Count; i++) map[p.Key.components[i]] = p.Value.AddRaw(p.Key.components[i].GetType());
            }
            foreach (KeyValuePair<GameObject, GameObject> p in pairs)
            {
                p.Value.SetActiveRaw(p.Key.activeSelf);
                for (int i = 0; i < p.Key.components.Count; i++) CopyFields(p.Key.components[i], p.Value.components[i], map);
            }
            foreach (KeyValuePair<GameObject, GameObject> p in pairs)
                foreach (Component c in p.Value.components.ToArray()) Engine.Added(c);
            return root;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
        {
            GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, IsPlaceholder = src.IsPlaceholder, placeholderOwner = src.placeholderOwner };
            map[src] = g;
            pairs.Add(new KeyValuePair<GameObject, GameObject>(src, g));
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (Transform c in src.transform.children) CopyTree(c.gameObject, map, pairs).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(Component s, Component d, Dictionary<object, object> map)
        {
            if (s is Behaviour) ((Behaviour)d).SetEnabledRaw(((Behaviour)s).enabled);
            for (Type k = s.GetType(); !baseTypes.Contains(k); k = k.BaseType)
            {
                bool engine = (k.Namespace ?? "").StartsWith("UnityEngine");
                if (!engine) continue;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(s), m;
                    f.SetValue(d, v is Object && map.TryGetValue(v, out m) ? m : v);
                }
            }
            foreach (FieldInfo f in Engine.SerializedFields(s.GetType())) f.SetValue(d, CopyValue(f.GetValue(s), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            object m;
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            if (v is Array && v.GetType().GetArrayRank() == 1)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            Type t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList l = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (object x in (System.Collections.IList)v) l.Add(CopyValue(x, map));
                return l;
            }
            if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System") && !(v is Delegate))
            {
                if (map.TryGetValue(v, out m)) return m;
                object o = Activator.CreateInstance(t, true);
                map[v] = o;
                foreach (FieldInfo f in Engine.SerializedFields(t)) f.SetValue(o, CopyValue(f.GetValue(v), map));
                return o;
            }
            return v;
        }
    }
}
