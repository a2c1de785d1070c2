/*
 * setCounter adds one to a shared DieRefCount and keeps it. OnDisable subtracts one and drops the
 * reference, so each registered object is counted down only once.
 */
using UnityEngine;

public class DieRefCount {
public DieRefCount() {
  count = 0;
}

public int count { get; set; }

public void setCount(int c) {
  count = c;
}

}

public class DieCounter : MonoBehaviour {

DieRefCount refCount;

void OnDisable() {
  if (refCount != null) {
    refCount.count -= 1;
    refCount = null;
  }
}

public void setCounter(DieRefCount c) {
  c.count += 1;
  refCount = c;
}

}
