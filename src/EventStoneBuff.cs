/*
 * Stone event: ESPlayer adds duration to its StoneBuff and deactivates sender.
 */
using UnityEngine;

public class EventStoneBuff : GameEvent {
public float duration;
public GameObject sender;
}
