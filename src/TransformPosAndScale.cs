/*
 * A position and a scale held together as one value, copied whole on assignment.
 */
using UnityEngine;

public struct TransformPosAndScale
{
    public Vector3 position;
    public Vector3 scale;
}
