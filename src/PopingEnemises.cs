/*
 * Holds three inspector-set Vector2 ranges and no logic.
 */
using UnityEngine;

public class PopingEnemises : MonoBehaviour {
    public Vector2 rangEnemiseCount;
    public Vector2 rangTypeMaxCount;
    public Vector2 rangPauseTime;
}
