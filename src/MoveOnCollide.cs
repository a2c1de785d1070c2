/*
 * When enabled, deactivates its own GameObject if anything on the lm layers crosses either of two
 * horizontal segments centered one unit above it. The first segment runs along x and the second
 * along z, each size units to either side; for example, size 1 spans x-1 to x+1.
 */
using UnityEngine;

public class MoveOnCollide : MonoBehaviour
{
    public LayerMask lm;

    private Transform _tr;

    public float size = 1f;

    public Transform tr
    {
        get
        {
            if (_tr == null)
            {
                _tr = base.transform;
            }
            return _tr;
        }
    }

    private void OnEnable()
    {
        Vector3 vector = new Vector3(0f, 1f, 0f);
        Vector3 vector2 = this.tr.position + vector;
        if (!Physics.Linecast(vector2 + Vector3.left * this.size, vector2 - Vector3.left * this.size, (int)this.lm))
        {
            if (!Physics.Linecast(vector2 + Vector3.forward * this.size, vector2 - Vector3.forward * this.size, (int)this.lm))
            {
                return;
            }
        }
        base.gameObject.SetActive(false);
    }
}
