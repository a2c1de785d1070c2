/*
 * Click handler that does nothing when the object is clicked.
 */
using UnityEngine;

public class MoreCoin : MonoBehaviour {
  public void OnClick() {
  }
}
