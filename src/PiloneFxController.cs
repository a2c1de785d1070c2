/*
 * activate(true) inserts lightBeam into the renderer's shared materials at materialPos and starts
 * the alarm sound; activate(false) removes it and stops the sound. The isActive guard makes a
 * repeated call with the same state do nothing, so the material is never added twice.
 */
using UnityEngine;

public class PiloneFxController : MonoBehaviour {
public MeshRenderer renderer;
public Material lightBeam;
public int materialPos;

bool isActive = false;

void Awake() {
  activate(false);
}

public void activate(bool active) {
  if (isActive == active) {
    return;
  }
  
  isActive = active;
  
  if (active) {
    renderer.sharedMaterials = Helper.addAtPos(renderer.sharedMaterials, materialPos, lightBeam);
    SoundFxBox.Shared().playAlarme(true);
  } else {
    renderer.sharedMaterials = Helper.removeAtPos(renderer.sharedMaterials, materialPos);
    SoundFxBox.Shared().playAlarme(false);
  }
}
}
