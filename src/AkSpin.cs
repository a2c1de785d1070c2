/*
 * Rotates the object at rotationsPerSecond using real-time deltas. It goes through the rigidbody
 * in FixedUpdate when one exists, and otherwise through the transform in Update.
 */
using UnityEngine;

public class AkSpin : IgnoreTimeScale
{
    public Vector3  rotationsPerSecond = new Vector3(0f, 0.1f, 0f);
    private Rigidbody mRb;
    private Transform mTrans;
 
    void Start ()
    {
        mTrans = transform;
        mRb = rigidbody;
    }
 
    void Update ()
    {
        if (mRb == null)
            ApplyDelta( UpdateRealTimeDelta() );
    }
 
    void FixedUpdate ()
    {
        if (mRb != null)
            ApplyDelta(UpdateRealTimeDelta());
    }
 
    public void ApplyDelta (float delta)
    {
        // Converts rotations to degrees: 0.1 rotations per second over a 0.5 s delta gives 18
        // degrees.
        delta *= 360f;
        Quaternion rot = Quaternion.Euler(rotationsPerSecond * delta);
        if (mRb == null) mTrans.rotation = mTrans.rotation * rot;
        else mRb.MoveRotation(mRb.rotation * rot);
    }
}
