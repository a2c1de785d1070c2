/*
 * Bullet hit payload; apply decides whether ELEnemise or GPRelic acts on it.
 */
using UnityEngine;

public class EventBullet : GameEvent {

public EventBulletApply apply;

public float damage;
public float repulsion;
public Vector3 repulsionDir;

public WeaponType weaponType;
public GameObject gameObject;
}
