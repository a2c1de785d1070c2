/*
 * Typed event carrying a sender; setting sender reads its transform, so sender cannot be set to
 * null. EventExplosion adds a damage amount.
 */
using UnityEngine;

public class EventTyped : GameEvent {
public GameEventType type;
Transform _tr;
GameObject _sender;

public GameObject sender {
  get {
    return _sender;
  }
  set {
    _sender = value;
    _tr = sender.transform;
  }
}

public Transform tr {
  get {
    if (_tr != null) {
      _tr = sender.transform;
    }
    return _tr;
  }
}

}

public class EventExplosion : EventTyped {
public float damage = 1.0f;
}
