/*
 * Runs the player hero's timed buffs and reports its speed to the walking sound on each physics
 * step. Speed pickups stack their seconds in bmBuff, and star pickups stack theirs in
 * starDuration. One coroutine per buff drains the pending time and then restores the normal state.
 * Awake caches components and the current speed, and subscribes onUp to HeroLevel's level-up event
 * so the levelup object is shown; OnDestroy removes that subscription. Other code reaches the hero
 * through the static Shared().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CTHero : MonoBehaviour {

public GameObject levelup;

public WeaponGun gun;
public WeaponShotgun shotgun;
public WeaponsLaser laser;
public WeaponRocket rocket;
public WeaponMine mine;

public GameObject startParticle;
public GameObject speedTrail;


Transform _tr;
/// <summary>
/// Caches the Transform on first read so later reads skip the component lookup.
/// </summary>
public Transform tr {
  get {
    if (_tr == null) {
      _tr = transform;
    }
    return _tr;
  }
}

BasicMobile bm;
float bmDefaultSpeed;
/// <summary>
/// Seconds of speed buff still owed; zero or less means no buff coroutine is running.
/// </summary>
float bmBuff;

bool isStar;
float starDuration;
SphereCollider starCollider;
Rigidbody rb;

/// <summary>
/// Set in Awake, so Shared() returns the hero that awoke last, and null before any has.
/// </summary>
static CTHero instance;

public bool getIsStar() {
  return isStar;
}

void Awake() {
  bm = gameObject.GetComponent<BasicMobile>();
  bmDefaultSpeed = bm.speed;
  
  starCollider = GetComponent<SphereCollider>();
  rb = GetComponent<Rigidbody>();
  
  instance = this;

  speedTrail.SetActive(false);
  
  HeroLevel.shared().onUp += onUp;
}

void OnDestroy() {
  HeroLevel.shared().onUp -= onUp;
}

void onUp() {
  levelup.SetActive(true);
}

public static CTHero Shared() {
  return instance;
}

/// <summary>
/// Every pickup applies its own speed at once and adds its duration, but only a pickup arriving
/// while no buff is pending starts the countdown and shows the trail.
/// </summary>
public void addSpeedBuff(CFWeaponBox conf) {
  // The speed before the first pickup (the upgraded base speed, HeroSpeedTweek) is the one restored.
  if (bmBuff <= 0) bmDefaultSpeed = bm.speed;
  bm.speed = conf.getSpeed(false);
  
  if (bmBuff <= 0) {
    bmBuff += conf.getDuration();
    
    speedTrail.SetActive(true);
    
    StartCoroutine(speedBuffApply());
  } else {
    bmBuff += conf.getDuration();
  }
}

/// <summary>
/// Waits out all pending time, then subtracts only what it waited, so time added meanwhile keeps
/// the loop going: a 5 s pickup followed 2 s later by a 3 s one makes bmBuff 8, then 3 after the
/// first wait, then 0 after a second 3 s wait.
/// </summary>
IEnumerator speedBuffApply() {	
  while (bmBuff > 0) {
    float duration = bmBuff;
    yield return new WaitForSeconds(duration);

    bmBuff -= duration;
  }

  bm.speed = bmDefaultSpeed;

	
  speedTrail.SetActive(false);
}

public void applyStar(CFWeaponBox conf) {
  starDuration += conf.getDuration();

  if (!isStar) {
    StartCoroutine(starMode());
  }
}

/// <summary>
/// StartCoroutine runs this synchronously up to the first yield, so isStar is already true when
/// applyStar returns and later pickups only add time.
/// </summary>
IEnumerator starMode() {
  isStar = true;
  
  startParticle.SetActive(true);
  
  do {  
    float wait = starDuration;
    // Zeroing before the wait means only time added during it extends star mode: 4 s plus 2 s
    // added mid-wait ends after 6 s.
    starDuration = 0.0f;
    yield return new WaitForSeconds(wait);
  } while (starDuration > 0.0f);
  
  startParticle.SetActive(false);
  isStar = false;

}

/// <summary>
/// Passes the squared magnitude of the rigidbody velocity to Helper.Sqrt.
/// </summary>
public float speed() {
  return Helper.Sqrt(rb.velocity.sqrMagnitude);
}

void FixedUpdate() {
  SoundFxBox.Shared().playWalking(speed());
}

}
