/*
 * Rocket that explodes on trigger contact instead of using the bullet's single-target hit. Enemy
 * rockets hitting the relic client send their event straight to it. Rockets aimed at enemies
 * damage and push everything in mask within a radius that grows with the rocket weapon's level.
 * Any other non-enemy surface just detonates the rocket.
 */
using UnityEngine;

public class RocketItem : BulletItem 
{
	public const float explosionSizeMax = 8;
	public const float explosionSizeMin = 2;
	public const float explosionPower = 1000;
	protected ParticleSystem ps;
	public LayerMask mask;

	protected override void Awake() 
	{
		base.Awake();
		ps = GetComponentInChildren<ParticleSystem>();
	}

	public override void launch(Vector3 dir, float speed) 
	{
		base.launch(dir, speed);
		// Clearing leftover particles stops a pooled rocket from showing the previous flight's
		// trail.
		if(ps)
		{
			ps.Clear();
		}
	}

	protected override void OnTriggerEnter(Collider other) 
	{
		if(eb.apply == EventBulletApply.enemise && other.gameObject.layer == (int)Layers.enemy)
		{
			int level = LevelProgression.Shared().getWeaponBoxByType(WeaponType.rocket).getLevel(false);

			Vector3 hit = tr.position - dir*2;
			// The radius grows from 3.2 at level 0 to 8 at level 4. Level 2 gives 2 + 6 × 0.6 =
			// 5.6.
			float explosionRadius = explosionSizeMin + 6 * ((level+1) / 5f);
			Collider[] cols = Physics.OverlapSphere(tr.position, explosionRadius, mask);
			float damage = eb.damage;
			for(int i = 0, c = cols.Length; i < c; i++)
			{
				EventsListener el = cols[i].GetComponent<EventsListener>();
				if(cols[i].rigidbody)
				{
					cols[i].rigidbody.AddExplosionForce(explosionPower, hit, explosionRadius, 0f);
				}
				if(el)
				{
					// Each listener is sent the damage read before the loop, even if an earlier
					// listener changed the shared event.
					eb.damage = damage;
					el.Raise(eb);
				}
			}

			explosion();
		} else if(eb.apply == EventBulletApply.relic && other.gameObject.layer == (int)Layers.patreClient) {
			EventsListener el = other.GetComponent<EventsListener>();
			if(el)
			{
				el.Raise(eb);
			}
			explosion();
		} else if(eb.apply == EventBulletApply.enemise && other.gameObject.layer != (int)Layers.enemy) {
			explosion();
		}
	}

	/// <summary>
	/// Left empty so that the base class's timed or trigger hit handling does nothing for rockets.
	/// </summary>
	protected override void OnBulletCollision(Collider other) 
	{
	}

	void explosion()
	{
		ParticleDuration pd = ParticlePool.shared(ParticlePoolType.explosion).getFree();
		if(pd)
		{
			pd.tr.position = tr.position;
			pd.go.SetActive(true);
			// The sound plays only when an explosion effect was available. The rocket is
			// deactivated either way.
			SoundFxBox.Shared().playExplosion(tr.position);
		}
		gameObject.SetActive(false);
	}
}
