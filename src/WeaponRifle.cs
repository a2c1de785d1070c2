/*
 * Gun variant that plays its shot sound only on every second shot. The counter is never reset, so
 * the odd-or-even count carries across pickups.
 */
using UnityEngine;

public class WeaponRifle : WeaponGun
{
	int intervalCounting = 0;
	
	public override void Awake ()
	{
		base.Awake();
		type = WeaponType.rifle;
	}

	protected override void soundFx ()
	{
		intervalCounting++;
		if( intervalCounting % 2 == 0){
			if( apply == EventBulletApply.relic){
				SoundFxBox.Shared().playRifleGun( tr.position, false);
			} else {
				SoundFxBox.Shared().playRifleGun( Vector3.zero, true);
			}
		}
	}
	
}
