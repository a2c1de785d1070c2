/*
 * Rocket launcher. Each shot launches a pooled rocket along dir at options.speed, starting from
 * origin, which is the muzzle position stored at the last loopLaunch call rather than the current
 * one.
 */
using UnityEngine;

public class WeaponRocket : WeaponGun
{

	public override void Awake ()
	{
		base.Awake();
		type = WeaponType.rocket;
		this.fired = PlayerAnimationFired.rocketgun;
		this.actionDelay = 0.1025f;
	}

	public override void intervalApply ()
	{
		if (pOut) {
			pOut.gameObject.SetActive (true);
		}
	
		BulletItem bi = pool.getFree();
		if (bi) {
			bi.go.SetActive(true);
			bi.tr.position = origin;
			bi.eb.damage = options.damage;
			bi.eb.apply = apply;
			bi.eb.weaponType = type;
			bi.launch (dir, options.speed);
			if(apply == EventBulletApply.relic){
				SoundFxBox.Shared().playRocketLaunch( tr.position, false);
			} else {
				SoundFxBox.Shared().playRocketLaunch( Vector3.zero, true);
			}
		}
		
		// Ammo is spent even when no rocket was free.
		if(this.checkAmount())
			return;
	}

}
