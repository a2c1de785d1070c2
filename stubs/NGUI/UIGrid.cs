// Stand-in for NGUI's UIGrid (NGUI not available here): lays the active children out in a row or a column, cellWidth/cellHeight apart.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted;
    public bool repositionNow;
    protected bool mStarted;

    void Start()
    {
        mStarted = true;
        Reposition();
    }

    void Update()
    {
        if (repositionNow) Reposition();
    }

    public void Reposition()
    {
        if (!mStarted) { repositionNow = true; return; }
        repositionNow = false;
        Transform tr = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < tr.childCount; i++)
        {
            Transform child = tr.GetChild(i);
            if (child.gameObject.activeSelf) list.Add(child);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));
        // All children go in one row or column, with no wrapping after maxPerLine as in NGUI, and
        // inactive children are always skipped.
        for (int i = 0; i < list.Count; i++)
        {
            float z = list[i].localPosition.z;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
        }
    }
}
