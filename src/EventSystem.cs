/*
 * Declares two enums: game event kinds, and the two targets a bullet event applies to.
 */
using UnityEngine;

public enum GameEventType
{
  PlayerTouch,
  Stone,
  repulsion
}

public enum EventBulletApply
{
    enemise,
    relic
}
