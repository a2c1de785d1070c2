/*
 * Keeps a singleton that shows one random localized tip through UIInfoVIew for 5 seconds. The tip
 * appears after delay seconds, or at once when delay is not positive. It appears only once
 * activeTips has set the stored __activeTips flag. While alive, it hides the info view on every
 * panel change.
 */
using UnityEngine;
using System.Collections;

public class Tips : MonoBehaviour {

	static private Tips instance;

	public string[] dicoKeys;

	public float delay = 2f;

	static StoredBoolean isActiveTip = new StoredBoolean("__activeTips");

	void OnDestroy(){
		NavigationList.Shared().onPanelChange -= UIInfoVIew.Hide;
	}

    static public Tips Shared() {
        return instance;
    }

	static public void activeTips(){
		isActiveTip.value = true;
	}

	void Awake(){
		instance = this;
	}

	void Start () {

		NavigationList.Shared().onPanelChange += UIInfoVIew.Hide;

		if(delay > 0){
			StartCoroutine(showTipDelay(delay));
		}else{
			showTip();
		}
	}
	
	IEnumerator showTipDelay(float delay ){
		yield return new WaitForSeconds(delay);
		showTip();
	}

	void showTip(){

		if(!isActiveTip.value){
			return;
		}

		Localization dico = Localization.instance;

		// The integer overload excludes the upper bound, so with 4 keys idTip is 0 to 3.
		int idTip = Random.Range(0, dicoKeys.Length);

		UIInfoVIew.Show("light.psd", dico.Get("tip"), dico.Get(dicoKeys[idTip]), 5f);

	}
}
