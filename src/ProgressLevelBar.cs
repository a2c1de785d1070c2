/*
 * Fills a slider from mission state. It subscribes to MissionRoot.onMissionChange in Start and
 * unsubscribes in OnDestroy. When no mission remains, it fills the slider and shows
 * completeMessage. Otherwise it shows the share of completed items.
 */
using UnityEngine;

public class ProgressLevelBar : MonoBehaviour {

	public GameObject completeMessage;

	// Use this for initialization
	void Start () {

		MissionRoot.onMissionChange += updateSlider;
		updateSlider(null);
	
	}

	void OnDestroy(){
		MissionRoot.onMissionChange -= updateSlider;
	}


	void updateSlider(MissionRoot.ItemBase item){

		AkUIProgressStreach sl = GetComponent<AkUIProgressStreach>();
		 
		if(sl != null) {

			if(! MissionRoot.Shared().haveMission()){
				sl.value = 1f;
				completeMessage.SetActive(true);
				return;
			}

			completeMessage.SetActive(false);

			int comp = 0;
			MissionRoot.Shared().eachItem((i) => {
				if(i.isCompleted()){
					comp++;
				}
			});
 
			// The count is divided by 3, so two completed items give 2/3, about 0.67.
			sl.value = ((float)comp) / 3f;
		}
		
	}
}
