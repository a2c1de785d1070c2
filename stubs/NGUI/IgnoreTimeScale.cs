// Stand-in for NGUI's IgnoreTimeScale (NGUI not available here): real-time deltas (Time.realtimeSinceStartup) that run while timeScale is 0.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
    float mLastTime;
    float mTimeDelta;
    bool mTimeStarted;

    public float realTimeDelta { get { return mTimeDelta; } }

    protected float UpdateRealTimeDelta()
    {
        float now = Time.realtimeSinceStartup;
        mTimeDelta = mTimeStarted ? now - mLastTime : 0f;
        if (mTimeDelta < 0f) mTimeDelta = 0f;
        mTimeStarted = true;
        mLastTime = now;
        return mTimeDelta;
    }
}
