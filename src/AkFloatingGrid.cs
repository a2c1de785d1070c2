/*
 * Lays out the UIWidget children found at Awake in a horizontal row, each child placed after the
 * previous child's scaled width plus margins. Setting repositionNow, or enabling the component,
 * makes the next Update run the layout once. In play mode the component then disables itself, so a
 * later re-layout needs another OnEnable.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AkFloatingGrid : MonoBehaviour
{
    public float marginLeft;

    public float marginRight;

    public bool repositionNow;

    protected UIWidget[] childrenCache;

    private void Awake()
    {
        this.childrenCache = base.GetComponentsInChildren<UIWidget>();
    }

    private void Update()
    {
        if (this.repositionNow)
        {
            this.repositionNow = false;
            this.reposition();
        }
    }

    private void OnEnable()
    {
        this.repositionNow = true;
    }

    private void reposition()
    {
        Vector3 localPosition = Vector3.zero;
        int num = this.childrenCache.Length - 1;
        for (int i = 0; i <= num; i++)
        {
            this.childrenCache[i].cachedTransform.localPosition = localPosition;
            localPosition.x += this.childrenCache[i].relativeSize.x * this.childrenCache[i].cachedTransform.localScale.x;
            // The gap after the first child is marginRight and after each middle child marginLeft
            // + marginRight. For example, margins 2 and 3 give gaps of 3, 5, 5 and so on.
            if (i == 0)
            {
                localPosition.x += this.marginRight;
            }
            else if (i == num)
            {
                localPosition.x += this.marginLeft;
            }
            else
            {
                localPosition.x += this.marginLeft + this.marginRight;
            }
        }
        if (Application.isPlaying)
        {
            base.enabled = false;
        }
    }
}
