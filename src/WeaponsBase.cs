/*
 * Shared weapon state and the option loading used by every weapon. loadOption copies speed,
 * interval, damage and repulsion from a CFWeaponBox into options, then lets the subclass retune
 * its visuals. checkAmount ties firing to the held WeaponBox's ammo.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WeaponGunOptions{
	public float repulsion;
	public float interval = 1F;
	public float speed = 1F;
	public float damage = 1F;
	public CFEnemise enemise;
}

public abstract class WeaponsBase : MonoBehaviour
{
	public bool ignoreCap = false;
	public bool withHelper = false;
	public EventBulletApply apply;
	public VPadType padType;
	public Transform pOut;
	public ParticleSystem particleSystem;
	public GameObject gun;
	public float actionDelay;
	public float actionLoop;
	public WeaponHand hand;
	[HideInInspector]
	public Transform tr;
	/// <summary>
	/// Set by WeaponGroup.launch before each firing loop. When it is null, no ammo is counted.
	/// </summary>
	protected WeaponBox wBox;
	[HideInInspector]
	protected PlayerAnimation anim;
	protected WeaponType type;
	[HideInInspector]
	protected Rigidbody heroRb;
	protected PlayerAnimationFired fired = PlayerAnimationFired.fired;
	
	[HideInInspector]
	public WeaponGunOptions options = new WeaponGunOptions();
	
	public abstract void loopLaunch (Vector3 origin, Vector3 dir);
	public abstract void loopEnd();
	protected abstract void visualLevelTweak();
	public bool autoHideWeapon = true;
	protected bool isShow;
	
	
	public void setBox(WeaponBox b){
		wBox = b;
	}
	
	public virtual void Awake ()
	{
		tr = GetComponent<Transform>();
		anim = GetComponent<PlayerAnimation>();
		heroRb = GetComponent<Rigidbody>();
	}
	
	
	/// <summary>
	/// Decrements the held box's ammo and, when it falls below 1, ends the loop and returns true;
	/// for example, amount 1 fires its last shot and then stops. Without a box, nothing is counted.
	/// </summary>
	protected bool checkAmount(){
		if(wBox){
			wBox.amount--;
			if(wBox.amount < 1){
				loopEnd();
				return true;
			}
		}
		
		return false;
	}

	public PlayerAnimationFired getFiredState(){
		return fired;
	}
	
	public void loadOption(CFEnemise enemise = null){
		bool isEnemise = enemise != null;
		// An enemy's own weapon config takes priority over the level progression entry for this
		// type. A null config leaves options unchanged.
		CFWeaponBox sh = isEnemise ? enemise.weapon : LevelProgression.Shared().getWeaponBoxByType(this.type);
		if(sh != null){
			options.enemise = enemise;
			options.speed = sh.getSpeed(isEnemise);
			options.interval = sh.getInterval(isEnemise);
			options.damage = sh.getDamage(isEnemise);
			options.repulsion = sh.getRepulsion(isEnemise);

			visualLevelTweak();
		}
	}
	
	public void updateOption(){
		// Called with no enemy, so a refresh clears options.enemise. visualLevelTweak runs inside
		// loadOption and again here.
		this.loadOption();
		visualLevelTweak();
	}
	
	public void hideWeapon(){
		isShow = false;
		loopEnd();
		// With autoHideWeapon off, the model stays visible even though isShow is false.
		if (gun && autoHideWeapon)
			gun.SetActive (false);
		
	}
	
	public void showWeapon(){
		if (anim) {
			anim.setHand( hand );
		}
		if (gun) {
			gun.SetActive (true);
		}
		isShow = true;
	}

	protected CFWeaponBox getWeaponBox(WeaponType type){
		return options.enemise != null && options.enemise.weapon != null? options.enemise.weapon :  LevelProgression.Shared().getWeaponBoxByType(type);
	}
	
	public WeaponType getWeaponType(){
		return type;
	}
	
	public virtual void resetCoroutine(){
		StopAllCoroutines();
	}
}
