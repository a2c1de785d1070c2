/*
 * Speed-boost pickup: entering its trigger raises onSpeedTriggerTake, gives the hero a speed buff
 * from the speed weapon-box config, switches to the loading look with the collider off, then
 * re-arms after a delay from that config. The config is reloaded at Start and on each DataRefresh
 * change.
 */
using UnityEngine;
using System.Collections;

public class speedTrigger : MonoBehaviour {

	public static System.Action onSpeedTriggerTake;
	public Material ready, loading;
	public MeshRenderer renderFx;
	public SphereCollider collider;

	enum Stats {
		ready,
		loading,
		disable
	}

	CFWeaponBox config;

	void Awake () {
		DataRefresh.shared().change += realodOpton;

	}

	void Start () {
		realodOpton ();
	}

	void OnDestroy() {
		DataRefresh.shared().change -= realodOpton;
	}

	void realodOpton() {
		config = LevelProgression.Shared ().getWeaponBoxByType (WeaponType.speed);
		// Cancels any pending re-arm so a reload that disables the pickup is not flipped back to
		// ready.
		StopAllCoroutines ();
		switchState (config.isActive () ? Stats.ready : Stats.disable);
	}

	void OnTriggerEnter () {
		if (onSpeedTriggerTake != null) {
			onSpeedTriggerTake();
		}

		CTHero.Shared ().addSpeedBuff (config);

		switchState (Stats.loading);

		SoundFxBox.Shared().playTrrigerSpeed();
		StartCoroutine (reEnabled());
	}

	void switchState(Stats s) {


		if (s == Stats.disable) {
			renderFx.active = false;
			collider.enabled = false;
			return;
		}

		// The collider is on only when ready, so the pickup cannot be taken again while loading.
		collider.enabled = s == Stats.ready;
		renderFx.material = s == Stats.ready ? ready : loading;
		renderFx.active = true;

		if (s == Stats.ready) {
			renderFx.sharedMaterial = ready;
		} else {
			renderFx.sharedMaterial = loading;
		}

	}

	IEnumerator reEnabled() {
		yield return new WaitForSeconds(config.getRepulsion(false));
		switchState(Stats.ready);
	}

}
