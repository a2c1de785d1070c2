/*
 * Serializable set of five float shader settings, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class FxShaderParam {

  public float bias;
  public float onDuration;
  public float offDuration;
  public float blinking;
  public float noise;
  
}
