// Host API of the Unity engine stand-in (the engine is not available here): the frame loop, Unity's messages, deferred Destroy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameStep = 0.02f;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool inFrame;
        static int pendingLevel = -1;

        public static void Reset()
        {
            DestroyAll();
            behaviours.Clear();
            starting.Clear();
            Coroutine.all.Clear();
            levels.Clear();
            pendingLevel = -1;
            inFrame = false;
            Time.Reset();
            Input.Reset();
            Application.loadedLevel = 0;
            Application.quitRequested = false;
            Exceptions.Clear();
        }

        public static void RegisterLevel(int index, Action build) { levels[index] = build; }

        public static void Run(float seconds)
        {
            for (double end = Time.real + seconds - 1e-6; Time.real < end; ) Frame();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (double end = Time.real + maxSeconds - 1e-6; !condition(); Frame())
                if (Time.real >= end) return false;
            return true;
        }

        public static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            Time.dt = FrameStep * Time.timeScale;
            Time.real += FrameStep;
            Time.t += Time.dt;
            Time.level += Time.dt;
            RunStarts();
            // Fixed steps are not capped per frame here, whereas Unity limits them through
            // Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && Time.fixedT + Time.fixedDeltaTime <= Time.t + 1e-6)
            {
                Time.fixedT += Time.fixedDeltaTime;
                Time.inFixed = true;
                Each("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Coroutine.Resume(Coroutine.FixedStep);
                Time.inFixed = false;
            }
            RunStarts();
            Each("Update");
            Coroutine.Resume(Coroutine.NextFrame);
            Each("LateUpdate");
            // OnGUI runs once per frame with no event here, whereas Unity calls it at least twice
            // per frame (layout and repaint) and once more for each input event.
            Each("OnGUI");
            Coroutine.Resume(Coroutine.EndOfFrame);
            for (bool again = true; again; )
            {
                again = false;
                foreach (KeyValuePair<Object, double> d in pendingDestroy.ToArray())
                    if (d.Value <= Time.t + 1e-6) { pendingDestroy.Remove(d); DestroyNow(d.Key); again = true; }
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingLevel >= 0) { int n = pendingLevel; pendingLevel = -1; Load(n); }
            Input.EndFrame();
            inFrame = false;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy)
                {
                    MethodInfo m = Method(b.GetType(), "OnApplicationPause", true);
                    if (m != null) Call(b, m, paused);
                }
        }

        internal static void LoadLevel(int index)
        {
            if (inFrame) pendingLevel = index;
            else Load(index);
        }

        static void Load(int index)
        {
            DestroyAll();
            behaviours.RemoveAll(b => b.destroyed);
            Application.loadedLevel = index;
            Time.level = 0;
            Action build;
            if (levels.TryGetValue(index, out build)) build();
            else Debug.LogError("Level " + index + " is not registered with Engine.RegisterLevel");
        }

        static void DestroyAll()
        {
            for (int i = 0; i < 10 && objects.Count > 0; i++)
            {
                foreach (GameObject g in objects.ToArray()) if (g.transform.p is null) DestroyNow(g);
                objects.RemoveAll(g => g.destroyed);
            }
            objects.Clear();
            pendingDestroy.Clear();
        }

        static void RunStarts()
        {
            for (bool again = true; again; )
            {
                again = false;
                foreach (MonoBehaviour b in starting.ToArray())
                {
                    if (!b.destroyed && (!b.live || b.started)) continue;
                    starting.Remove(b);
                    if (b.destroyed) continue;
                    b.started = again = true;
                    if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.live && !b.destroyed)
                {
                    MethodInfo m = Method(b.GetType(), message, false);
                    if (m != null) Call(b, m, null);
                }
        }

        internal static void Subtree(GameObject g, List<GameObject> list)
        {
            list.Add(g);
            foreach (Transform t in g.transform.children) Subtree(t.gameObject, list);
        }

        // Brings every component under g in line with its object's activity: Awake, OnEnable/OnDisable, coroutines stopped.
        internal static void Activate(GameObject g)
        {
            List<GameObject> gos = new List<GameObject>();
            Subtree(g, gos);
            foreach (GameObject x in gos) foreach (Component c in x.components.ToArray()) Refresh(c);
        }

        internal static void Refresh(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            bool act = !c.dying && c.gameObject.activeInHierarchy;
            if (mb != null && !act && mb.routines.Count > 0) Coroutine.Stop(mb, null);
            if (mb != null && act && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                act = !c.dying && !c.destroyed && c.gameObject.activeInHierarchy;
            }
            Behaviour b = c as Behaviour;
            if (b == null || b.live == (act && b._enabled)) return;
            b.live = !b.live;
            if (mb != null) Call(mb, b.live ? "OnEnable" : "OnDisable");
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g is null && c is null) { o.destroyed = true; return; }
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            List<GameObject> gos = new List<GameObject>();
            List<Component> comps = new List<Component>();
            if (g is null) comps.Add(c);
            else { Subtree(g, gos); foreach (GameObject x in gos) comps.AddRange(x.components); }
            foreach (Component x in comps) x.dying = true;
            foreach (Component x in comps) Refresh(x);
            foreach (Component x in comps) if (x is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            foreach (Component x in comps) x.destroyed = true;
            foreach (GameObject x in gos) x.destroyed = true;
            if (g is null) c.gameObject.components.Remove(c);
            else if (!(g.transform.p is null)) g.transform.p.children.Remove(g.transform);
        }

        internal static void Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            if (g.activeInHierarchy)
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    MethodInfo m = Method(mb.GetType(), name, hasValue);
                    if (m == null) continue;
                    received = true;
                    Call(mb, m, value);
                }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // A message method declared anywhere in the class chain (private too), with 0 or 1 parameter.
        internal static MethodInfo Method(Type type, string name, bool hasValue)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name, hasValue), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && !m.IsGenericMethodDefinition && n <= 1 && (found == null || n == (hasValue ? 1 : 0))) found = m;
                }
            return methods[(type, name, hasValue)] = found;
        }

        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Method(mb.GetType(), message, false);
            return m == null ? null : Call(mb, m, null);
        }

        // Like Unity, an exception thrown by a script is logged and the engine goes on.
        internal static object Call(MonoBehaviour mb, MethodInfo m, object value)
        {
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                Type pt = ps.Length == 0 ? null : ps[0].ParameterType;
                return m.Invoke(mb, pt == null ? null : new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            catch (ArgumentException e) { Fail(e); }
            return null;
        }

        /// <summary>
        /// Unlike Unity, every exception is also kept in Exceptions, which the host reads and Reset
        /// clears.
        /// </summary>
        internal static void Fail(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e);
        }
    }
}
