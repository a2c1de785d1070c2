/*
 * Mine that is placed in the world and then slows anything that enters its trigger. When enabled,
 * it counts itself and immediately opens a trigger whose radius depends on the mine weapon's
 * upgrade level. The first object to enter starts a countdown, also scaled by level, after which
 * the mine deactivates and removes itself from the shared count. Every mobile that enters while
 * the mine is enabled is slowed and gets a flake effect attached to it.
 */
using UnityEngine;
using System.Collections;

public class MineItem : BulletItem
{
	private const float explosionRadiusMax = 7;
	private const float explosionRadiusMin = 2.55f;
	private const float diffColliderParticleSystemeRadius = 3f;
	private const float minDelay = 5f;
	private const float maxDelay = 15f;

	public LayerMask mask;
	public Color colorWaiting;
	public Color explosing;
	public ParticleSystem ps;
	public SphereCollider collider;

	private bool isMineActive;
	/// <summary>
	/// Number of mines enabled and not yet expired. It is static, so it is shared by all mines and
	/// cleared only through resetItemsCount.
	/// </summary>
	protected static int itemsCount = 0;

	public static int getItemsCount()
	{
		return itemsCount;
	}

	public static void resetItemsCount()
	{
		itemsCount = 0;
	}

	void OnEnable()
	{
		itemsCount++;
		collider.enabled = false;
		ps.Stop();
		ps.Clear();
		ps.startColor = colorWaiting;
		isMineActive = false;
		delayActive();
	}

	private float getRadius()
	{
		CFWeaponBox wtMine = LevelProgression.Shared().getWeaponBoxByType(WeaponType.mine);
		float levelPercentMine = wtMine.getLevelPercent();
		// Interpolates the radius by level percent, from 2.55 at 0 to 7 at 1. At 0.5 it gives
		// 4.775.
		return explosionRadiusMin + 4.45f * levelPercentMine;
	}

	private void delayActive()
	{
		collider.enabled = true;
		float radius = getRadius();
		collider.radius = radius;
		// The particle size is three times the collider radius, so the visible effect matches the
		// trigger's area.
		ps.startSize = radius * diffColliderParticleSystemeRadius;
		ps.Play();
	}

	void OnTriggerEnter(Collider other)
	{
		// Only the first entry arms the countdown. Later entries still slow their targets.
		if (!isMineActive)
		{
			ps.startColor = explosing;
			isMineActive = true;
			CFWeaponBox wtMine = LevelProgression.Shared().getWeaponBoxByType(WeaponType.mine);
			float levelPercentMine = wtMine.getLevelPercent();
			// Higher levels keep the mine alive longer, from 5 s at level percent 0 to 15 s at 1.
			// At 0.5 it lasts 10 s.
			float delay = minDelay + (maxDelay - minDelay) * levelPercentMine;
			if (delay > 0)
			{
				StartCoroutine(resetDelay(delay, levelPercentMine));
			}
			else
			{
				hideWeapon();
			}
		}
		BasicMobile bm = other.GetComponent<BasicMobile>();
		if (bm != null)
		{
			// The slow is applied by setting a fixed multiplier of 0.2. Nothing here restores it.
			bm.speedMultiplier = 0.2f;
			ParticleDuration pd = ParticlePool.shared(ParticlePoolType.flake).getFree();
			if (pd != null)
			{
				pd.tr.parent = bm.tr;
				pd.tr.localPosition = new Vector3 (0, 0.5f, 0);
				pd.tr.rotation = Quaternion.identity;
				pd.go.SetActive(true);
			}
		}
	}

	IEnumerator resetDelay(float delay, float levelPercent)
	{
		yield return new WaitForSeconds(delay);
		hideWeapon();
	}

	/// <summary>
	/// Deactivating the object stops the coroutine, and the count goes down exactly once per
	/// countdown that ends here.
	/// </summary>
	void hideWeapon()
	{
		this.gameObject.SetActive(false);
		isMineActive = false;
		itemsCount--;
	}

	void OnDrawGizmosSelected()
	{
		CFWeaponBox wtMine = LevelProgression.Shared().getWeaponBoxByType(WeaponType.mine);
		float levelPercentMine = wtMine.getLevelPercent();
		float mExplosionRadiusMax = explosionRadiusMin + 4.45f * levelPercentMine;
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(tr.position, mExplosionRadiusMax);
	}
}
