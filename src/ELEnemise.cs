/*
 * Enemy behaviour driven by inspector flags and by events raised on it. Each activation plays a
 * landing animation while movement and the capsule collider are off, and a static counter tracks
 * enabled enemies. Bullets spawn blood, push the enemy and remove Healt life. When rmLife reports
 * death, or a star-mode player touches an enemy that has dieOnPlayerTouch, die() gives a coin,
 * points and mission progress, plays the death animation, then deactivates and resets the object.
 * Contacts raise stone, repulsion, explosion or local-attack events on the other object's
 * EventsListener.
 */
using UnityEngine;
using System;
using System.Collections;

using BloodType = ParticlePoolType;

[RequireComponent(typeof(Healt))]
public class ELEnemise : EventsListener {
/// <summary>
/// Fraction of the landing animation after which the enemy becomes solid; movement waits for the
/// rest.
/// </summary>
const float endLandingPercent = 0.23f;

public EnemiseType type;

public bool dieOnPlayerTouch;
public bool bulletDamage;

public bool stoneOnPlayerTouch;
public bool localAttack;

public bool distanceAttack;
public bool repulsePlayer;
public bool explosion;

public static Action onEnemiseDie;

Rigidbody _rb;
public Rigidbody rb {
  get {
    if (_rb == null) {
      _rb = rigidbody;
    }
    return _rb;
  }
}

/// <summary>
/// Raised in OnEnable and lowered in OnDisable, so it counts enabled enemies across all instances.
/// </summary>
public static int numberOfEnemiseActive = 0;

Healt healt;
bool isDying;

AkAi ai;
WeaponsBase wb;
PlayerAnimation pa;
BasicMobile bm;
CapsuleCollider collider;

public EventStoneBuff eStoneBuff = new EventStoneBuff();
public EventLocalAttack eLocalAttack = new EventLocalAttack();
public EventExplosion eExplosion = new EventExplosion();

Transform tr;
GameObject go;

void Awake() {
  tr = transform;
  go = gameObject;
  
  AddListener<EventBullet>(onEventBullet);
  AddListener<EventTyped>(onEventTyped);
  
  healt = GetComponent<Healt>();
  bm = GetComponent<BasicMobile>();

  // The flag is read only here, so it must already be set when Awake runs; changing it later
  // neither subscribes nor unsubscribes.
  if (distanceAttack) {
    bm.onBasicMobileMoving += onBasicMobileMoving;
  }

  ai = GetComponent<AkAi>();
  wb = GetComponent<WeaponsBase>();

  pa = GetComponent<PlayerAnimation>();
  collider = GetComponent<CapsuleCollider>();
}

/// <summary>
/// When the mobile stops and the game is still running, the weapon loops toward the AI target and
/// the enemy turns to face it; moving again, or the end of the game, stops the loop.
/// </summary>
void onBasicMobileMoving(bool isMoving) {
  if (!isMoving && !EndGameHandler.shared().endGame) {
    Vector3 direction = (ai.target.position - tr.position).normalized;
    wb.loopLaunch(tr.position, direction);
    
    tr.rotation = BasicMobile.RotateTowards(direction);
  } else {
    wb.loopEnd();
  }
}

void onEventTyped(EventTyped e) {
  if (dieOnPlayerTouch && e.type == GameEventType.PlayerTouch) {
    die(WeaponType.bulletgun);
  }
}

/// <summary>
/// Blood appears for every bullet while not dying, even with bulletDamage off; damage needs
/// bulletDamage, a Healt and a bullet aimed at enemies.
/// </summary>
void onEventBullet(EventBullet e) {
  if (isDying) {
    return;
  }
  
  ParticleDuration pd = ParticlePool.shared(ParticlePool.getRandomBloodType()).getFree();
  if (pd != null) {
    Vector3 p = tr.position;
    pd.tr.position = new Vector3(p.x, 2, p.z);
    pd.go.SetActive(true);
  }
  
  if (bulletDamage && healt && e.apply == EventBulletApply.enemise) {
    if (e.gameObject != null) {
      e.gameObject.SetActive(false);
    }
    
    // The push is repulsion times its direction, applied only when a rigidbody exists.
    if (e.repulsion > 0 && rigidbody != null) {
      Vector3 f = e.repulsionDir * e.repulsion;
      rb.AddForce(f, ForceMode.Impulse);
    }
    
    if (go.activeSelf) {
      pa.impact();
    }
    
    // rmLife returns true once life reaches zero, and die() then gets the weapon that landed the
    // hit.
    if (healt.rmLife(e.damage)) {
      die(e.weaponType);
    }
  }
}

/// <summary>
/// isDying is cleared so a reused enemy can die again; movement and collider stay off until the
/// landing coroutine turns them on.
/// </summary>
void OnEnable() {
  isDying = false;
  bm.enabled = false;
  collider.enabled = false;
  
  numberOfEnemiseActive += 1;
  
  float pAnim = pa.landing();
  StartCoroutine(enableBasicMobileAfter(pAnim));
}

/// <summary>
/// Splits the landing time: for a 2 s landing, smoke, sound and collider come after 0.46 s, and
/// movement after a further 1.54 s.
/// </summary>
IEnumerator enableBasicMobileAfter(float wait) {
  yield return new WaitForSeconds(wait * endLandingPercent);
  
  ParticleDuration pp = ParticlePool.shared(ParticlePoolType.particleSmokePuff).getFree();
  if (pp != null) {
    pp.tr.position = tr.position;
    pp.go.SetActive(true);
  }

  SoundFxBox.Shared().playLanding(tr.position);

  collider.enabled = true;
  
  yield return new WaitForSeconds(wait * (1.0f - endLandingPercent));
  bm.enabled = true;
}

void OnDisable() {
  numberOfEnemiseActive -= 1;
}

/// <summary>
/// Flake particles are detached and hidden so they do not stay on the dead body; movement and
/// weapon coroutines stop.
/// </summary>
void onDie() {
  Vector3 p = tr.position; 
  SoundFxBox.Shared().playDie(p);
  
  ParticleDuration[] pds = GetComponentsInChildren<ParticleDuration>();
  for (int i = 0, imax = pds.Length; i < imax; i++) {
    if (pds[i].eType == PartuceDurationType.flake) {
      pds[i].tr.parent = null;
      pds[i].gameObject.SetActive(false);
    }
  }

  bm.enabled = false;
  if (wb) {
    wb.resetCoroutine();
    wb.enabled = false;
  }
}

/// <summary>
/// Restores the animation and switches movement, weapon and collider back on while the object is
/// inactive, ready for its next activation.
/// </summary>
void onReset() {
  pa.reset();
  
  go.SetActive(false);
  bm.enabled = true;
  
  if (wb) {
    wb.enabled = true;
  }
  collider.enabled = true;
}

/// <summary>
/// isDying makes repeated calls, such as a second bullet in the same frame, return at once.
/// </summary>
public void die(WeaponType wt) {
  if (isDying) {
    return;
  }
  isDying = true;
  
  onDie();
  
  // Kills with wrenches give no coin, points, mission progress or onEnemiseDie notification.
  if (wt != WeaponType.wrenches) {
    Coin c = CoinsPool.Shared().getFree();
    Vector3 p = tr.position;
    p.y = 0.75f;
    c.tr.position = p;
    c.gameObject.SetActive(true);

    LevelProgression.Shared().incrementPoints();

    // One kill can advance both the per-type item and the per-type-and-weapon item.
    MissionRoot.Shared().eachItem(delegate(MissionRoot.ItemBase obj) {
      if (obj.param.type == MissionItem.killEnemieOfType && obj.param.enemiseType == this.type) {
        ((MissionRoot.ItemIterator)obj).inc();
      }

      if (obj.param.type == MissionItem.killEnemieOfTypeWithWeapon && obj.param.enemiseType == this.type && obj.param.weaponType == wt) {
        ((MissionRoot.ItemIterator)obj).inc();
      }
    });

    if (null != onEnemiseDie) {
      onEnemiseDie();
    }
  }
  
  // Unity cannot start a coroutine on an inactive object, so an inactive enemy, or one without
  // animation, is reset at once.
  if (pa && go.activeSelf) {
    StartCoroutine(waitAndDisable(pa.die()));
  } else {
    go.SetActive(false);
    onReset();
  }
}

/// <summary>
/// Finishes at 75 % of the death animation: for a 1.2 s animation, the collider, ghost and
/// deactivation all come after 0.9 s.
/// </summary>
IEnumerator waitAndDisable(float duration) {
  float percent = 0.75f;
  
  yield return new WaitForSeconds(percent * duration);
  collider.enabled = false;
  
  ParticleDuration pd = ParticlePool.shared(ParticlePoolType.deadGhost).getFree();
  if (pd) {
    Vector3 p = tr.position;
    p.y = 0;
    pd.tr.position = p;
    pd.go.SetActive(true);
  }
  
  go.SetActive(false);
  onReset();
}

/// <summary>
/// Returns early unless a contact flag is set; each set flag raises its own event on the touched
/// listener, reusing the stored event objects with the sender refreshed.
/// </summary>
void OnTriggerEnter(Collider c) {
  if (!stoneOnPlayerTouch && !repulsePlayer && !explosion) {
    return;
  }

  EventsListener e = c.GetComponent<EventsListener>();
  if (e) {
    if (stoneOnPlayerTouch) {
      eStoneBuff.sender = go;
      e.Raise(eStoneBuff);
    }

    if (repulsePlayer) {
      EventTyped re = new EventTyped();
      re.sender = go;
      re.type = GameEventType.repulsion;
      e.Raise(re);
    }

    if (explosion) {
      eExplosion.sender = go;
      e.Raise(eExplosion);
    }
  }
}

/// <summary>
/// Explosions also fire on solid collisions, not only on trigger contacts.
/// </summary>
void OnCollisionEnter(Collision collision) {
  if (explosion) {
    EventsListener e = collision.collider.GetComponent<EventsListener>();
    if (e) {
      eExplosion.sender = go;
      e.Raise(eExplosion);
    }
  }
}

/// <summary>
/// Raised on every physics step while overlapping; GPRelic scales this by the fixed timestep, so
/// damage 2 acts as 2 per second.
/// </summary>
void OnTriggerStay(Collider c) {
  if (!localAttack) {
    return;
  }

  EventsListener e = c.GetComponent<EventsListener>();
  if (e) {
    e.Raise(eLocalAttack);
  }
}
}
