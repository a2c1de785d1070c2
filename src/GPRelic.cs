/*
 * Relic that enemies attack and the player must keep alive. Bullets aimed at it, explosions and
 * local attacks remove Healt life. Each life change sets the fog alpha from the remaining
 * fraction, and damage switches on the pylon alarm until about a second after the last change.
 * Running out of life opens the fixit page. endGame plays the camera, explosion and tower-break
 * sequence before showing the score page. Each frame, keep-alive missions get the seconds
 * survived.
 */
using UnityEngine;
using System.Collections;

public class GPRelic : EventsListener {
/// <summary>
/// With these values the fog alpha goes from 0 at full life to 1 at no life.
/// </summary>
const float fogPositionYStart = 0.0f;
const float fogPositionYEnd = 1.0f;
const float fogLength = 1.0f;

/// <summary>
/// Seconds the alarm stays on after the last life change.
/// </summary>
const float disableAlaram = 1;

public bool triggerDie = false;
public Healt healt;

Color fogColor;

public GameObject fog;

public GameObject tower;
public GameObject towerBreak;
public GameObject explosion;

public GameObject restoreFx;

// controlling the effect by changing particle start color
ParticleSystem ps;
static GPRelic instance;
public Transform tr;

PiloneFxController piloneController;

void Awake() {
  piloneController = GetComponent<PiloneFxController>();
  healt = GetComponent<Healt>();
  healt.onHealtChange += onHealtChange;
  healt.onDie += onDie;

  AddListener<EventLocalAttack>(onEventLocalAttack);
  AddListener<EventBullet>(onEventBullet);
  AddListener<EventExplosion>(onEventExplosion);

  ps = fog.GetComponent<ParticleSystem>();
  // Base fog colour; later only its alpha changes.
  fogColor = ps.startColor;
  
  tr = transform;
  
  instance = this;
}

/// <summary>
/// setMaxLife fires onHealtChange, so the fog starts clear.
/// </summary>
void Start() {
  float ml = LevelProgression.Shared().getWeaponBoxByType(WeaponType.relicMaxLife).getRelicLife();
  healt.setMaxLife(ml);
}

void onDie() {
  GameObject lf = Navigation.Open(NavigationPage.fixit);
}

/// <summary>
/// Sets the flag that stops enemy fire, stops camera following, plays the camera animation and
/// closes the current page before the explosion sequence.
/// </summary>
public void endGame() {
  EndGameHandler.shared().endGame = true;

  Camera cam = Camera.main;
  cam.GetComponent<CameraMoving>().enabled = false;
  cam.GetComponent<Animation>().Play();

  NavigationList.Shared().removeCurrent();

  StartCoroutine(onEndGame());
}

/// <summary>
/// Timeline: explosion sound and effect at 0.5 s, tower swapped for its broken version at 0.65 s,
/// score page at 4.65 s.
/// </summary>
IEnumerator onEndGame() {
  yield return new WaitForSeconds(0.5f);

  SoundFxBox.Shared().mute = false;
  SoundFxBox.Shared().playExplosion(Vector3.zero);

  explosion.SetActive(true);

  yield return new WaitForSeconds(0.15f);

  tower.SetActive(false);
  towerBreak.SetActive(true);

  yield return new WaitForSeconds(4);

  GameObject endGame = Navigation.OpenWithoutActivate(NavigationPage.scoreCounter);
  endGame.SetActive(true);
}

public Healt getHealt() {
  return healt;
}

public static GPRelic Shared() {
  return instance;
}

/// <summary>
/// getLifeAdd is a fraction of maximum life: 0.25 with a maximum of 40 heals 10, and Healt caps the
/// result at the maximum.
/// </summary>
public void addLife(CFWeaponBox conf) {
  healt.addLife(conf.getLifeAdd() * healt.getMaxLife());
}

/// <summary>
/// Effect and sound play only if the pool has a free particle; deactivating the sender skips its
/// die(), so no coin or points are given.
/// </summary>
void onEventExplosion(EventExplosion e) {
  healt.rmLife(e.damage);

  ParticleDuration pd = ParticlePool.shared(ParticlePoolType.explosion).getFree();
  if (pd) {
    pd.tr.position = e.tr.position;
    pd.go.SetActive(true);

    SoundFxBox.Shared().playExplosion(tr.position);
  }
  
  e.sender.SetActive(false);
}

/// <summary>
/// Only bullets aimed at the relic hurt it, and their bullet object is then hidden.
/// </summary>
public void onEventBullet(EventBullet e) {
  if (e.apply == EventBulletApply.relic) {
    healt.rmLife(e.damage);
    if (e.gameObject) {
      e.gameObject.SetActive(false);  
    }
  }
}

float alaramTimer;

/// <summary>
/// Alpha is 1 minus the life fraction: a maximum of 10 and life of 4 gives 0.6.
/// </summary>
void onHealtChange(float maxLife, float currentLife, bool isDead, bool isRemoving) {
  fogColor.a = fogPositionYStart + (fogPositionYEnd - fogLength * (currentLife / maxLife));
  ps.startColor = fogColor;

  // Only damage starts the alarm; healing or a reset just restarts the timer.
  if (isRemoving) {
    piloneController.activate(true);
  }
  
  alaramTimer = disableAlaram;
}

/// <summary>
/// Raised on every physics step while an enemy overlaps, so scaling by the fixed timestep makes the
/// damage a per-second rate.
/// </summary>
void onEventLocalAttack(EventLocalAttack e) {
  if (healt.rmLife(e.damage * Time.fixedDeltaTime)) {

  }
}

/// <summary>
/// KeepAliveRelic missions receive whole seconds since level load; 12.7 s gives 12.
/// </summary>
void Update() {
  MissionRoot.Shared().eachItem(delegate(MissionRoot.ItemBase obj) {
    if (obj.param.type == MissionItem.KeepAliveRelic) {
      ((MissionRoot.ItemIterator)obj).value(Mathf.FloorToInt(Time.timeSinceLevelLoad));
    }
  });
  
  if (alaramTimer < 0) {
    piloneController.activate(false);
  } else {
    alaramTimer -= Time.deltaTime;
  }

  // Setting triggerDie runs onDie once on the next frame and clears the flag.
  if (triggerDie) {
    triggerDie = false;
    onDie();
  }
}

public void resetLife() {
  restoreFx.SetActive(true);
  healt.resetLife();
}

}
