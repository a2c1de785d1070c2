/*
 * Mine launcher. Each shot drops a pooled mine at the muzzle with no velocity, with its particle
 * and trigger radius scaled by level, and hides the gun model until the cycle ends.
 */
using UnityEngine;

public class WeaponMine : WeaponGun
{

	const float minRadius = 1.5f;
	const float maxRadius = 8f;
	float radiusSize = 1;
	const float particleSizeRatio = 3;

	public override void Awake ()
	{
		base.Awake();
		type = WeaponType.mine;
		fired = PlayerAnimationFired.minegun;
		this.actionDelay = 0.179f;
	}

	protected override void visualLevelTweak ()
	{
		CFWeaponBox wb = this.getWeaponBox(WeaponType.mine);
		float level = wb.getLevel(options.enemise != null);
		float maxLevel = wb.getMaxLevel(options.enemise != null);
		
		// The radius grows linearly from 1.5 to 8. Level 5 of 10 gives 4.75, so the particle size
		// is 14.25.
		radiusSize = (level / maxLevel) * (maxRadius - minRadius) + minRadius;
	}

	public override void intervalApply ()
	{
		BulletItem bi = pool.getFree();
		if (bi) {
			ParticleSystem ps = bi.go.GetComponent<ParticleSystem>();
			if(ps){
				ps.startSize = radiusSize * particleSizeRatio;
			}
			SphereCollider sc = bi.go.GetComponent<SphereCollider>();
			if(sc){
				sc.radius = radiusSize;
			}
			bi.go.SetActive (true);
			bi.tr.position = pOut.position;
			bi.eb.damage = options.damage;
			bi.eb.apply = apply;
			bi.eb.weaponType = type;
			bi.launch (Vector3.zero, 0);
			SoundFxBox.Shared().playMineLaunch();
			gun.SetActive(false);
		}
		
		if(pOut != null && !pOut.gameObject.activeSelf)
			pOut.gameObject.SetActive (true);

		// Ammo is spent even when the pool had no free mine.
		if(this.checkAmount())
			return;
	}

	public override void intervalApplyEnd ()
	{
		// Shows the model again only if the weapon is still selected.
		if(isShow){
			gun.SetActive(true);
		}
	}

}
