/*
 * Per-object event dispatch keyed by event type. Subclasses register typed handlers with
 * AddListener, and other code calls Raise on the component it touched. Handlers for one type are
 * chained into a single multicast delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for extension.
/// </summary>
public class EventsListener : MonoBehaviour {

public delegate void EventDelegate<T> (T e) where T : GameEvent;

/// <summary>
/// Maps an exact event type to the combined delegate of its handlers.
/// </summary>
Dictionary<Type, Delegate> delegates = new Dictionary<Type, Delegate>();

public void AddListener<T>(EventDelegate<T> del) where T : GameEvent {
  Delegate tmp;

  if (delegates.TryGetValue(typeof(T), out tmp)) {
    delegates[typeof(T)] = Delegate.Combine(tmp, del);
  } else {
    delegates[typeof(T)] = del;
  }
}

/// <summary>
/// Removing the last handler leaves null, so the key is deleted instead of storing null.
/// </summary>
public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent {
  Delegate tmp;

  if (delegates.TryGetValue(typeof(T), out tmp)) {
    tmp = Delegate.Remove(tmp, del);
    
    if (tmp == null) {
      delegates.Remove(typeof(T));
    } else {
      delegates[typeof(T)] = tmp;
    }
  }
}

/// <summary>
/// Lookup uses the exact runtime type, so an EventExplosion reaches only EventExplosion handlers,
/// not EventTyped ones. Each handler is called through reflection in subscription order, and an
/// unregistered type is ignored.
/// </summary>
public void Raise(GameEvent e) {
  Delegate d;
    
  if (delegates.TryGetValue(e.GetType(), out d)) {
    Delegate[] dl = d.GetInvocationList();
    
    for(int i = 0; i < dl.Length; i++){
      dl[i].Method.Invoke(dl[i].Target, new object[] { e });
    }
  }
}
}
