/*
 * Drives the loading screen transition. ShowLoadingScreen activates the panel, wipes the
 * background sprite in and tweens the logo from enlarged to normal size, then runs a callback.
 * loadingEnd plays the reverse and deactivates the panel. Both are coroutines on this component,
 * so its object must be active for them to run. Timing uses Time.realtimeSinceStartup, so it
 * advances even when Time.timeScale is 0.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadingScreenController : MonoBehaviour {
  public float logoScaleMultiplier;
  public UISprite background;
  public UIStretch backgroundStreach;
  
  public TweenScale logoScale;
  public TweenAlpha logoAlpha;
  
  public GameObject loading;
  
  public static LoadingScreenController instance {get; protected set;}
  public UIPanel panel;
  Vector3 logoScaleSize;
  public float cpuTimeOut = 3.5f;
  
  const float cpuTimeMin = 0.02f;
  const float cpuTimeIteration = 25;
  
  /// <summary>
  /// This is the wipe length in seconds. Fill changes by delta / 0.25 each frame, so at 60 frames a
  /// second it moves about 0.067 per frame and takes about 15 frames.
  /// </summary>
  float duration = 0.25f;

  void Awake() {
    instance = this;
    logoScaleSize = logoScale.scale;
  }
  
  public void loadingEnd() {
    StartCoroutine(waitEndOfFrame());
  }
  
  System.Collections.IEnumerator waitEndOfFrame() {
    float timeOut = Time.realtimeSinceStartup + cpuTimeOut;
    int iteration = 0;
    float iterationTime = 0.04f;
    // The changes below start only after the current frame has rendered.
    yield return new WaitForEndOfFrame();
    backgroundStreach.enabled = false;
    background.type = UISprite.Type.Filled;
    background.fillAmount = 1;
    
    loading.SetActive(false);
    
    logoAlpha.from = 1;
    logoAlpha.to = 0;
    logoScale.from = logoScaleSize;
    logoScale.to = logoScaleSize * logoScaleMultiplier;
    logoScale.enabled = true;
    logoAlpha.enabled = true;

    while(background.fillAmount > 0) {
      float lastTime = Time.realtimeSinceStartup;
      yield return new WaitForEndOfFrame();
      float delta = Time.realtimeSinceStartup - lastTime;
      background.fillAmount -= delta * (1 / duration);
    }
    
    // Keeps the panel up until the logo tween ends, because the wipe is shorter than the tween;
    // real time again, so it ends while Time.timeScale is 0.
    float tweenDelay = logoScale.duration;
    while(tweenDelay>0) {
      float lastTime = Time.realtimeSinceStartup;
      yield return new WaitForEndOfFrame();
      tweenDelay -= Time.realtimeSinceStartup - lastTime;
    }
    
    panel.gameObject.SetActive(false);
  }

  public void startShowLoadingScreen(Action callback) {
    StartCoroutine(ShowLoadingScreen(callback));
  }

  System.Collections.IEnumerator ShowLoadingScreen(Action onLoadScreenShow) {
    panel.gameObject.SetActive(true);
    
    background.fillAmount = 0;
    loading.SetActive(true);

    logoAlpha.from = 0;
    logoAlpha.to = 1;
    // Resetting mFactor restarts each tween from its from value instead of continuing from where
    // it stopped.
    logoAlpha.mFactor = 0;
    logoAlpha.enabled = true;
    logoScale.from = logoScaleSize * logoScaleMultiplier;
    logoScale.to = logoScaleSize;
    logoScale.mFactor = 0;
    logoScale.enabled = true;
    
    while(background.fillAmount < 1) {
      float lastTime = Time.realtimeSinceStartup;
      yield return new WaitForEndOfFrame();
      float delta = Time.realtimeSinceStartup - lastTime;
      background.fillAmount += delta * (1 / duration);
    }
    
    // Adds a quarter second with the screen fully covered before the callback runs.
    float callbackdelay = 0.25f;
    while(callbackdelay>0) {
      float lastTime = Time.realtimeSinceStartup;
      yield return new WaitForEndOfFrame();
      callbackdelay -= Time.realtimeSinceStartup - lastTime;
    }
    onLoadScreenShow();
  }
}
