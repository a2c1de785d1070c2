/*
 * Sets the BasicMobile speed from the speed weapon box level, between 60 and 90. It is computed in
 * Start and again on each DataRefresh change event, which is subscribed only while enabled.
 */
using UnityEngine;

public class HeroSpeedTweek : MonoBehaviour {
	private const float minSpeed = 60;
	private const float maxSpeed = minSpeed + minSpeed/2; 
	protected BasicMobile bm;

	public void Start() {
		this.bm = GetComponent<BasicMobile> ();
		onChange ();
	}


	public void OnEnable() {
		DataRefresh.shared ().change += onChange;
	}

	public void OnDisable() {
		DataRefresh.shared ().change -= onChange;
	}

	void onChange() {
		CFWeaponBox box = LevelProgression.Shared ().getWeaponBoxByType(WeaponType.speed);
		// A level percent of 0.5 gives 60 + 30 * 0.5 = 75.
		this.bm.speed = minSpeed + (maxSpeed-minSpeed) * box.getLevelPercent(); 
	}
}
