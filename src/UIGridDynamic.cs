/*
 * A UIGrid that makes its children share the x scale of refSize. Update watches that scale and, on
 * a change or a requested reposition, recomputes child widths and repositions. It also runs in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIGridDynamic : UIGrid
{
    public Transform refSize;
    Transform mt;
    public float paddingLeft = 10;

    /// <summary>
    /// Starts at -1 so the first Update always triggers a resize.
    /// </summary>
    private float refLocalScaleCache = -1;
    void Start()
    {
        mt = transform;
        mStarted = true;
        Reposition();
    }

    void Update()
    {
        if(refSize.localScale.x != refLocalScaleCache)
        {
            repositionNow = true;
            refLocalScaleCache = refSize.localScale.x;
        }
        if(repositionNow)
        {
            repositionNow = false;
            updateChildrenSize();
            Reposition();
        }
    }

    void updateChildrenSize()
    {
        int count = transform.GetChildCount();
        // For example, a reference width of 400, 4 children and padding 10 give padBonus 12.5,
        // child width 87.5 and cellWidth 97.5.
        float padBonusChild = paddingLeft + (paddingLeft/count);
        float childSize = (refLocalScaleCache/count) - padBonusChild ;
        cellWidth = childSize + paddingLeft;
        for(int i = 0; i < count; i++)
        {
            Transform child = transform.GetChild(i).transform;
            child.localScale = new Vector3(childSize, child.localScale.y, child.localScale.z);
        }
        mt.localPosition = new Vector3(paddingLeft, mt.localPosition.y, mt.localPosition.z);
    }
}
