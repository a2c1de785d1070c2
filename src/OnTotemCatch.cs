/*
 * On trigger entry, increments each mission item of type getXTotem, plays the bonus sound and
 * deactivates toHide.
 */
using UnityEngine;

public class OnTotemCatch : MonoBehaviour {
	public GameObject toHide;
	void OnTriggerEnter ( Collider other  ) {
		MissionRoot.Shared().eachItem(delegate( MissionRoot.ItemBase obj ) {
			if (obj.param.type == MissionItem.getXTotem) {
				((MissionRoot.ItemIterator)obj).inc();
			}
		});
		SoundFxBox.Shared().playTakeBonus();
		toHide.SetActive(false);
	}

}
