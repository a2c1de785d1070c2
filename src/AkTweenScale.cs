/*
 * Scales this transform from startScale to endScale times whatever scale it has when scaleNow is
 * seen, at a constant rate over duration seconds. Each trigger reads the current scale as the
 * base, so triggering again after a finished tween multiplies on top of that result.
 */
using UnityEngine;

public class AkTweenScale : MonoBehaviour
{
    public float duration;

    public float startScale;

    public float endScale;

    public bool scaleNow;

    private Transform tr;

    private Vector3 vStartScale;

    private Vector3 vEndScale;

    private Vector3 vScaleInc;

    private bool isInMotion;

    private void Start()
    {
        this.tr = base.transform;
    }

    private void initState()
    {
        Vector3 localScale = this.tr.localScale;
        this.vStartScale = localScale * this.startScale;
        this.vEndScale = localScale * this.endScale;
        this.vScaleInc = (this.vEndScale - this.vStartScale) / this.duration;
        this.tr.localScale = this.vStartScale;
    }

    private void Update()
    {
        if (this.scaleNow)
        {
            this.initState();
            this.scaleNow = false;
            this.isInMotion = true;
        }
        if (this.isInMotion)
        {
            // The sign product stops the tween once x reaches or passes the target in either
            // direction. For example, a 1→2 scale over 0.5 s grows by 2 per second and clamps to
            // exactly 2.
            if ((this.tr.localScale.x - this.vEndScale.x) * this.vScaleInc.x >= 0)
            {
                this.tr.localScale = this.vEndScale;
                this.isInMotion = false;
            }
            else
            {
                this.tr.localScale += this.vScaleInc * Time.deltaTime;
            }
        }
    }
}
