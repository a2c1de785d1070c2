// Stand-in for NGUI's tweens (NGUI not available here): UITweener, TweenPosition, TweenScale, TweenAlpha go linearly from `from` to `to` over real time, then disable.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float mFactor;
    float mLastTime;

    protected abstract void OnUpdate(float factor);

    void OnEnable() { mLastTime = Time.realtimeSinceStartup; }

    /// <summary>
    /// Always linear and played once, with none of the delay, easing, looping or finish callback
    /// that NGUI's tweens offer; the factor rises by real elapsed time divided by duration.
    /// </summary>
    void Update()
    {
        float now = Time.realtimeSinceStartup;
        float delta = now - mLastTime;
        mLastTime = now;
        if (delta < 0f) delta = 0f;
        // A duration of zero or less reaches the end value only at the next Update, whereas NGUI's
        // Begin applies it at once.
        mFactor = duration > 0f ? mFactor + delta / duration : 1f;
        if (mFactor > 1f) mFactor = 1f;
        OnUpdate(mFactor);
        if (mFactor >= 1f) enabled = false;
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if ((UITweener)comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mLastTime = Time.realtimeSinceStartup;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor) { position = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor) { scale = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        return comp;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }

    protected override void OnUpdate(float factor) { alpha = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        return comp;
    }
}
