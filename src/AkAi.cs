using UnityEngine;

// Walks its enemy toward target through BasicMobile; within stopDistance it stands still, so an enemy
// with a distance attack fires (ELEnemise.onBasicMobileMoving).
public class AkAi : MonoBehaviour {
public Transform target;
public float stopDistance = 0;

BasicMobile bm;
Transform tr;

void Awake() {
  bm = GetComponent<BasicMobile>();
  tr = transform;
}

void FixedUpdate() {
  if (target == null) {
    return;
  }

  Vector3 dir = target.position - tr.position;
  dir.y = 0;
  bm.isMoving = dir.sqrMagnitude > stopDistance * stopDistance;
  if (bm.isMoving) {
    bm.simpleMove(target.position);
    tr.rotation = BasicMobile.RotateTowards(dir);
  }
}

void OnDisable() {
  bm.isMoving = false;
}
}
