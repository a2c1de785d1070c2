/*
 * Spawns totems from a pool while a getXTotem mission item is incomplete. Start launches run for
 * each such item. Every interval seconds, with chance percent, run places a free totem at one of
 * spots 0 to 2 at the set height. Mission changes update needToRun, and once it is false the loops
 * exit and are not restarted.
 */
using UnityEngine;
using System.Collections;

public class PopingTotem : MonoBehaviour {
	public Pool totemPool;
	public float interval = 1;
	public float percent = 0.5f;
	public float height = 1.5f;
	private bool needToRun = true;
	// Use this for initialization
	void Start () {
		MissionRoot.Shared().eachItem(delegate(MissionRoot.ItemBase item ) {
			if(item.param.type == MissionItem.getXTotem && !item.isCompleted()) {
				// One loop is started per matching incomplete item, so two such items run two
				// loops.
				StartCoroutine(run());
			}
		});
	}

	void OnEnable() {
		MissionRoot.onMissionChange += missionChange;
	}

	void OnDisable () {
		MissionRoot.onMissionChange -= missionChange;
	}

	void missionChange ( MissionRoot.ItemBase i) {
		if (i.param.type == MissionItem.getXTotem) {
			needToRun = !i.isCompleted();
		}
	}
	 
	
	IEnumerator run () {
		
			
		while (needToRun) {
			float randomPercent = Random.Range(0f, 1f);
			// The float roll includes both 0 and 1, so percent 0.5 spawns on about half the ticks.
			if(randomPercent <= percent) {
				GameObject go = this.totemPool.getFree();
				if (go !=null) {
					// Integer Random.Range excludes 3, so the spot is 0, 1 or 2.
					Vector3 spwanPos = SpwanSurface.shared().getSpote( Random.Range(0, 3), 5.5f);
					spwanPos.y = this.height;
					go.transform.position = spwanPos;
					go.SetActive(true);
				}
			}
			yield return new WaitForSeconds(this.interval);
		}
	}
}
