/*
 * Shotgun. Each shot fires three pooled pellets, one straight and two rotated by plus and minus
 * deviation about the up axis, for one unit of ammo.
 */
using UnityEngine;

public class WeaponShotgun : WeaponGun
{

	const float deviationMax = 10;
	const float deviationMin = 5;
	/// <summary>
	/// Used until visualLevelTweak first runs through loadOption.
	/// </summary>
	float deviation = deviationMax + 0.1f;
	float percentLevel = 1;

	public override void Awake ()
	{
		base.Awake();
		type = WeaponType.shotgun;
		fired = PlayerAnimationFired.shotgun;
	}

	protected override void visualLevelTweak ()
	{
		CFWeaponBox wb = this.getWeaponBox(WeaponType.shotgun);
		float level = wb.getLevel(options.enemise != null);
		float maxLevel = wb.getMaxLevel(options.enemise != null);
		this.percentLevel = level / maxLevel;
		// The spread runs from 5 to 10 degrees with level; level 3 of 6 gives 7.5 degrees.
		deviation = (this.percentLevel * (deviationMax - deviationMin)) + deviationMin;
	}

	public override void intervalApply ()
	{
		if( apply == EventBulletApply.relic){
			SoundFxBox.Shared().playShotgunLaunch( tr.position );
		} else {
			SoundFxBox.Shared().playShotgunLaunch( Vector3.zero );
		}
		// Pellet 0 keeps dir, and any pellet the pool cannot supply is skipped.
		Vector3 currentDir = dir;
		for (int i = 0; i < 3; i++) {
			// The pool must hand out ShotgunBulletItem, or this cast throws.
			ShotgunBulletItem go = (ShotgunBulletItem) pool.getFree ();
			if (go) {
				if (i == 1) {
					currentDir = (Quaternion.AngleAxis (deviation, Vector3.up) * dir);
				} else if (i == 2) {
					currentDir = (Quaternion.AngleAxis (-deviation, Vector3.up) * dir);
				}
				go.go.SetActive(true);
				go.tr.position = pOut.position;
				go.eb.damage = options.damage;
				go.eb.apply = apply;
				go.eb.repulsion = options.repulsion;
				go.eb.weaponType = type;
				go.launchWithPercent( currentDir.normalized, options.speed, this.percentLevel);
			}
		}
		if(this.checkAmount())
			return;
	}

}
