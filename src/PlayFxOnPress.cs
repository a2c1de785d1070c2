/*
 * Plays the shared UI sound when a press is released.
 */
using UnityEngine;

public class PlayFxOnPress : MonoBehaviour {
  public AudioClip clip;
  
  void OnPress(bool isPressed) {
    if (isPressed) {
      return ;
    }
    SoundFxBox.Shared().playUIFx();
  }
}
