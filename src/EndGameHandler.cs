/*
 * Scene singleton holding the endGame flag, which GPRelic sets and enemies check before firing.
 */
using UnityEngine;

public class EndGameHandler : MonoBehaviour {
static EndGameHandler instance;

public bool endGame = false;

void Awake() {
  instance = this;
}

public static EndGameHandler shared() {
  return instance;
}
}
