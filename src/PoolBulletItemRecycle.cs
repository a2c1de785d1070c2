/*
 * Bullet pool that never comes back empty-handed when it has items. If none is free, it disables a
 * random pooled bullet and then asks again.
 */
using UnityEngine;

public class PoolBulletItemRecycle : PoolBulletItem 
{
	public override BulletItem getFree()
	{
		BulletItem bi = base.getFree();
		if(bi == null)
		{
			// Random.Range with ints excludes the upper bound, so any valid index can be chosen.
			items[Random.Range(0, items.Length)].gameObject.SetActive(false);
			return base.getFree();
		}
		return bi;
	}
}
