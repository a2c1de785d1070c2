/*
 * Fades this object's UILabel from invisible to fully opaque over duration seconds once showNow is
 * set. Start zeroes alpha and precomputes the per-second increment; for example, a duration of 0.5
 * adds 2 alpha per second.
 */
using UnityEngine;

public class AkShowLabel : MonoBehaviour
{
    public float duration;

    public bool showNow;

    private UILabel label;

    private float incDuration;

    private void Start()
    {
        this.label = base.GetComponent<UILabel>();
        this.label.alpha = 0f;
        this.incDuration = 1f / this.duration;
    }

    private void Update()
    {
        if (this.showNow)
        {
            this.label.alpha += this.incDuration * Time.deltaTime;
            if (this.label.alpha > 1f)
            {
                this.label.alpha = 1f;
                this.showNow = false;
            }
        }
    }
}
