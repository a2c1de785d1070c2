/*
 * A pickup that becomes a weapon, a buff or a relic heal when something enters its trigger. Weapon
 * pickups stay active but hidden below the level while WeaponGroup holds them. amount is their
 * ammo, spent by WeaponsBase.checkAmount. free either drops the box back into play or, once it is
 * empty, deactivates it so BonusBoxSpawn can reuse it. OnEnable reloads amount from the level
 * progression each time the spawner shows the box.
 */
using System;
using UnityEngine;
using System.Collections;

public class WeaponBox : MonoBehaviour{
	private static Vector3 hidePos = new Vector3(0, -10, 0);
	public static Action<WeaponType> onWeaponBoxChange;
	public WeaponType type;
	public GameObject halo;

	public static string[] WeaponTypeName = new string[]{
		"gun",
		"rifle",
		"shotgun",
		"laser",
		"rocket",
		"mine",
		"speed",
		"relicAddLife",
		"pointMultiplier",
		"reliceMaxLife"
	};

	private Transform _tr;
	public  Transform tr {
		get {
			if( _tr == null){
				_tr = transform;
			}
			
			return _tr;
		}
	}
	private Rigidbody _rb;
	public Rigidbody rb {
		get {
			if( _rb == null){
				_rb = rigidbody;
			}
			
			return _rb;
		}
	}

	public int amount = 5;
	int maxAmount;
	/// <summary>
	/// The inspector amount as of Awake, restored by free when the box runs empty.
	/// </summary>
	int resetDuration;

	BoxCollider coll;
	MeshRenderer mr;

	/// <summary>
	/// Read by BonusBoxSpawn, which skips the box while this is false; only a pointMultiplier
	/// pickup clears it.
	/// </summary>
	bool isBoxReady = true;

	public void notify(){
		if( onWeaponBoxChange != null)
			onWeaponBoxChange(type);
	}

	public int getMaxAmount(){
		return maxAmount;
	}

	public bool getIsBoxReady()
	{
		return isBoxReady;
	}

	void Awake(){
		resetDuration = amount;
		coll = GetComponent<BoxCollider>();
		mr = GetComponentInChildren<MeshRenderer>();
	}

	void OnEnable(){
		coll.enabled = true;
		mr.enabled = true;
		if(halo)
			halo.SetActive(true);
		
		this.applyAmount();
	}

	void applyAmount(){
		CFWeaponBox sh = LevelProgression.Shared().getWeaponBoxByType(this.type);
		amount = sh.getAmount(false);
		// maxAmount keeps the full ammo of this spawn for getMaxAmount.
		maxAmount = amount;
	}

	void OnTriggerEnter(Collider c){
		if(type == WeaponType.relicAddLife){
			ParticleDuration ed = ParticlePool.shared(ParticlePoolType.pickupHeart).getFree();
			if(ed){
				ed.tr.position = this.tr.position;
				ed.go.SetActive(true);
			}
		}
		switch (type) {
		case WeaponType.gun:
			WeaponGroup.Shared().switchWeapon(typeof(WeaponGun), this, type);
			break;
		case WeaponType.rifle:
			WeaponGroup.Shared().switchWeapon(typeof(WeaponRifle), this, type);
			break;
		case WeaponType.shotgun:
			WeaponGroup.Shared().switchWeapon(typeof(WeaponShotgun), this, type);
			break;
		case WeaponType.laser:
			WeaponGroup.Shared().switchWeapon(typeof(WeaponsLaser), this, type);
			break;
		case WeaponType.rocket:
			WeaponGroup.Shared().switchWeapon(typeof(WeaponRocket), this, type);
			break;

		case WeaponType.mine:
			WeaponGroup.Shared().switchWeapon(typeof(WeaponMine), this, type);
			break;

		case WeaponType.speed:
			CTHero.Shared().addSpeedBuff(LevelProgression.Shared().getWeaponBoxByType(type));
			gameObject.SetActive(false);
			break;

		case WeaponType.relicAddLife:
			CFWeaponBox sh = LevelProgression.Shared().getWeaponBoxByType(this.type);
			GPRelic.Shared().addLife(sh);
			// DelayDisable deactivates the GameObject after the configured duration, so the
			// spawner slot stays taken until then.
			GetComponent<DelayDisable>().disbaleWithDelay( sh.getDuration() );
			break;
		case WeaponType.pointMultiplier:
			CFWeaponBox sh2 = LevelProgression.Shared().getWeaponBoxByType(this.type);
			LevelProgression.Shared().setBoxPointsMultiplier(sh2);
			gameObject.SetActive(false);
			isBoxReady = false;
			// The box stays unready for the bonus duration plus 30 s. For example, a 10 s
			// multiplier blocks respawning for 40 s.
			AkExternalCoroutine.share.execWithDelay(sh2.getDuration() + 30, delegate{
				isBoxReady = true;
			}, false);
			break;
		}

		// Every pickup hides its collider, renderer and halo. Types not deactivated above keep
		// their GameObject active, parked at hidePos.
		coll.enabled = false;
		mr.enabled = false;
		if(halo)
			halo.SetActive(false);

		rb.Sleep();
		tr.position = hidePos;
		switch (type) {
		case WeaponType.gun:
		case WeaponType.rifle:
		case WeaponType.shotgun:
		case WeaponType.laser:
		case WeaponType.rocket:
		case WeaponType.mine:
			SoundFxBox.Shared().playChangeWeapon();
			break;
		case WeaponType.relicAddLife:
		case WeaponType.pointMultiplier:
			SoundFxBox.Shared().playTakeBonus();
			break;
		}


	}

	/// <summary>
	/// Called by WeaponGroup when the box is released. An empty box gets its ammo back and is
	/// deactivated. Otherwise the box is placed 2 units above origin and pushed upward on layer 17;
	/// after 2 s it moves to layer 18 and its halo turns back on.
	/// </summary>
	public void free(Vector3 origin, Vector3 dir){
		if( amount <= 0){
			amount = resetDuration;
			gameObject.SetActive(false);
			coll.enabled = false;
			mr.enabled = false;
		} else {
			tr.position = origin + Vector3.up * 2;
			rb.AddForce(Vector3.up * 2, ForceMode.Impulse);
			coll.enabled = true;
			mr.enabled = true;
			gameObject.layer = 17;
			StartCoroutine(eatableAgan());
		}
	}

	IEnumerator eatableAgan(){
		yield return new WaitForSeconds(2);
		gameObject.layer = 18;
		if(halo)
			halo.SetActive(true);
	}

}
