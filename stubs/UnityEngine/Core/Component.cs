// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not available here): the script side of GameObjects, with coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A component takes its GameObject from the static building field when it is constructed, and
    /// its lookups and SendMessage calls go through that object. Changes to enabled, and every
    /// coroutine call, are passed on to Engine and to the Coroutine scheduler.
    /// </summary>
    public class Component : Object
    {
        internal static GameObject building;
        readonly GameObject _gameObject;
        internal bool dying;

        public Component() { _gameObject = building; }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
        public bool active { get { return _gameObject.activeSelf; } set { _gameObject.SetActive(value); } }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true, live;

        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Method(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, Engine.Call(this, m, value) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { Coroutine.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutine.Stop(this, null); }

        public static void print(object message) { Debug.Log(message); }
    }
}
