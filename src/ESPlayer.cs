/*
 * Player-side event receiver. Stone events from enemies stop movement while the StoneBuff runs,
 * and repulsion events push the player away from the sender. While the hero is in star mode, every
 * trigger it enters receives a PlayerTouch event.
 */
using UnityEngine;

public class ESPlayer : EventsListener {
/// <summary>
/// Scale of the push away from the repelling enemy.
/// </summary>
const float repulsionForce = 20;

EventTyped playerEvent;

StoneBuff stone;
BasicMobile mobile;

static ESPlayer instance;
Transform tr;

Rigidbody _rb;
public Rigidbody rb {
  get {
    if (_rb == null) {
      _rb = rigidbody;
    }
    return _rb;
  }
}

void Awake() {
  mobile = GetComponent<BasicMobile>();
  stone = GetComponent<StoneBuff>();
  
  playerEvent = new EventTyped();
  playerEvent.type = GameEventType.PlayerTouch;
  
  stone.onBuff += stoneBuff;
  
  AddListener<EventStoneBuff>(onEventStone);
  AddListener<EventTyped>(onEventTyped);

  tr = transform;
  instance = this;
}

public static ESPlayer Shared() {
  return instance;
}

public Vector3 getPosition() {
  return tr.position;
}

/// <summary>
/// The direction runs from the sender to the player; the current velocity is subtracted from the
/// impulse before it is applied.
/// </summary>
void onEventTyped(EventTyped e) {
  if (e.type == GameEventType.repulsion) {
    Vector3 f = (tr.position - e.tr.position).normalized * repulsionForce;
    rb.AddForce(f - rb.velocity, ForceMode.Impulse);
  }
}

/// <summary>
/// The enemy that sent the stone is deactivated, then the buff runs with the accumulated duration.
/// </summary>
void onEventStone(EventStoneBuff e) {
  stone.addDuration(e.duration);
  e.sender.SetActive(false);

  stone.run();
}

/// <summary>
/// The onBuff flag is stored inverted in isMoving, so the player stays still while it is true.
/// </summary>
void stoneBuff(bool active) {
  mobile.isMoving = !active;
}

void OnTriggerEnter(Collider other) {
  if (CTHero.Shared().getIsStar()) {
    EventsListener listener = other.GetComponent<EventsListener>();
    
    if (listener) {
      listener.Raise(playerEvent);
    }
  }
}

}
