using System;
using System.Collections;
using UnityEngine;

public static class AnimationExtensions
{
    // Run as a coroutine; without useTimeScale the clip's time follows real time, so it plays while the game is paused.
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        AnimationState state = animation[clipName];
        animation.Play(clipName);
        if (useTimeScale)
        {
            yield return new WaitForSeconds(state.length);
        }
        else
        {
            float start = Time.realtimeSinceStartup;
            state.time = 0;
            while (state.time < state.length)
            {
                yield return null;
                state.time = Mathf.Min(Time.realtimeSinceStartup - start, state.length);
            }
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
