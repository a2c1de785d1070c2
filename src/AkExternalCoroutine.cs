/*
 * Runs callbacks after a delay through coroutines on one shared instance, which Awake publishes as
 * share; callers need that Awake to have run first. The delay follows scaled game time unless
 * ignoreTimeScale is set.
 */
using UnityEngine;
using System;
using System.Collections;


public class AkExternalCoroutine : MonoBehaviour
{
    public static AkExternalCoroutine share {
        get;
        protected set;
    }

    void Awake ()
    {
        AkExternalCoroutine.share = this;
    }

    public void execWithDelay(float delay, Action callback, bool ignoreTimeScale = false)
    {
        if (ignoreTimeScale) {
            StartCoroutine(execWithDelayCoRoutineIgnoreTimeScale(delay, callback));
        } else {
            StartCoroutine(execWithDelayCoRoutine(delay, callback));
        }
    }

    IEnumerator execWithDelayCoRoutine(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    IEnumerator execWithDelayCoRoutineIgnoreTimeScale(float delay, Action callback)
    {
        // Polls real time once per frame, so the wait still ends while Time.timeScale is zero.
        float time = Time.realtimeSinceStartup + delay;
        while (time > Time.realtimeSinceStartup) {
            yield return new WaitForEndOfFrame();
        }
        callback();
    }
}
