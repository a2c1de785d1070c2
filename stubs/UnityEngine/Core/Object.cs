// Stand-in for Unity's Object (engine not available here): names, null checks that see destroyed objects, Instantiate, Destroy, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c is null || c.gameObject is null ? _name : c.gameObject.name; }
            set { Component c = this as Component; if (c is null || c.gameObject is null) _name = value; else c.gameObject.name = value; }
        }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null) return !a && !b;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Only the short type name is shown here; Unity's Object.ToString gives the
        /// namespace-qualified type name in the parentheses.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj, float t = 0f) { if (!(obj is null)) Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.t + t)); }
        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject g in Engine.objects)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) list.Add(g);
                foreach (Component c in g.components) if (type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }

        // Unity's rule: fresh components (field initializers run), then the serialized fields copied, with references
        // into the source hierarchy pointing at the clone's counterparts; Awake/OnEnable once the clone is built.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject or a Component can be cloned here, and any other Object fails the
            // cast, while Unity also clones other objects such as ScriptableObject assets.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            List<GameObject> gos = new List<GameObject>();
            Engine.Subtree(src, gos);
            foreach (GameObject s in gos)
            {
                GameObject d = new GameObject(s == src ? s.name + "(Clone)" : s.name);
                d._active = s != src && s._active;
                d.layer = s.layer;
                map[s] = d;
                map[s.transform] = d.transform;
                Transform st = s.transform, dt = d.transform;
                dt.localPosition = st.localPosition;
                dt.localRotation = st.localRotation;
                dt.localScale = st.localScale;
                if (s != src) { dt.p = (Transform)map[st.p]; dt.p.children.Add(dt); }
                foreach (Component c in s.components)
                    if (!(c is Transform)) { Component n = d.Create(c.GetType()); map[c] = n; pairs.Add(c); pairs.Add(n); }
            }
            for (int i = 0; i < pairs.Count; i += 2)
            {
                CopyFields(pairs[i], pairs[i + 1], !(pairs[i] is MonoBehaviour), map);
                if (pairs[i] is Behaviour b) ((Behaviour)pairs[i + 1])._enabled = b._enabled;
            }
            GameObject root = (GameObject)map[src];
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            root._active = src._active;
            Engine.Activate(root);
            return (Object)map[original];
        }

        // Engine components (not MonoBehaviour) keep all their state, as Unity's native ones do, except [NonSerialized].
        static void CopyFields(object from, object to, bool engine, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType, engine))
                        f.SetValue(to, Copy(f.GetValue(from), engine, map));
        }

        static bool Serialized(Type t, bool engine)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType(), engine);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0], engine);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return engine && Serialized(t.GetGenericArguments()[0], true) && Serialized(t.GetGenericArguments()[1], true);
            return t.IsClass && !t.IsAbstract && (t.Namespace == null || !t.Namespace.StartsWith("System")) && (engine || t.IsDefined(typeof(SerializableAttribute), false));
        }

        static object Copy(object v, bool engine, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object r;
            if (map.TryGetValue(v, out r)) return r;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), engine, map), i);
                return n;
            }
            if (v is IList l)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in l) n.Add(Copy(e, engine, map));
                return n;
            }
            if (v is IDictionary d)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in d) n[e.Key] = Copy(e.Value, engine, map);
                return n;
            }
            object o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            // Recording the copy makes every later reference to the same plain object share that
            // one copy, whereas Unity's serializer, without [SerializeReference], gives each field
            // its own separate copy.
            map[v] = o;
            CopyFields(v, o, engine, map);
            return o;
        }
    }
}
