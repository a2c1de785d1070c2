/*
 * Shotgun pellet that widens as it flies. Its X and Z scale grow each frame until X reaches a
 * limit, and both the growth rate and the limit rise with a percent given at launch. The starting
 * scale is captured in Awake and restored on every enable, so pooled pellets start at the same
 * size.
 */
using UnityEngine;

public class ShotgunBulletItem : BulletItem
{
	private const float SEC_GROW_MIN = 1.8f;
	private const float MAX_GROW_MIN = 1.0f;
	private const float SEC_GROW_MAX = 4.6f;
	private const float MAX_GROW_MAX = 5f;
	private Vector3 localScale = Vector3.zero;
	private float secGrow = SEC_GROW_MIN;                       // amt to grow per second
	private float maxGrow = MAX_GROW_MIN;                       // size to stop growing

	protected override void Awake() 
	{
		base.Awake();
		localScale = tr.localScale;
	}

	void OnEnable()
	{
		tr.localScale = localScale;
	}

	public void launchWithPercent(Vector3 dir, float speed, float percent)
	{
		// Percent 0 gives 1.8 per second up to 1.0. Percent 1 gives 4.6 per second up to 5.0,
		// which matches the MAX constants.
		secGrow = percent * 2.8f + ShotgunBulletItem.SEC_GROW_MIN;
		maxGrow = percent * 4.0f + ShotgunBulletItem.MAX_GROW_MIN;
		base.launch(dir, speed);
	}

	protected new void Update()
	{
		if (tr.localScale.x < maxGrow)
		{
			tr.localScale = tr.localScale + new Vector3(secGrow * Time.deltaTime, 0, secGrow * Time.deltaTime);
		}
		// Movement and the hit countdown still run through the base Update.
		base.Update ();
	}
}
