using UnityEngine;

/// <summary>
/// Listeners are keyed by exact runtime type, so a subclass never reaches a base-type listener.
/// </summary>
public class GameEvent {

}
