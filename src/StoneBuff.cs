using UnityEngine;
using System.Collections;

// Freezes the player: onBuff(true) when it starts, onBuff(false) when the time (scaled) has run out.
public class StoneBuff : MonoBehaviour {

public delegate void Buff(bool active);
public event Buff onBuff;

float duration;
bool isRunning;

public void addDuration(float d) {
  duration += d;
}

public void run() {
  if (!isRunning) {
    StartCoroutine(buff());
  }
}

IEnumerator buff() {
  isRunning = true;
  if (onBuff != null) {
    onBuff(true);
  }

  // Time added while waiting is waited out on the next pass, as CTHero.starMode does.
  while (duration > 0) {
    float wait = duration;
    duration = 0;
    yield return new WaitForSeconds(wait);
  }

  isRunning = false;
  if (onBuff != null) {
    onBuff(false);
  }
}

}
