/*
 * Keeps a fixed set of copies of one GameObject, created in Awake. All copies are activated far
 * from the scene for one second of warm-up and then deactivated, with AkMonoEvent warm-up calls
 * around it. An inactive copy counts as free: getFree returns the first inactive one and
 * backToPool deactivates a copy.
 */
using UnityEngine;
using System.Collections;

public class Pool : MonoBehaviour {
	public GameObject source;
	public int copy = 1;
	private GameObject[] items;

	void Awake () {
        AkMonoEvent.warmupStart();
		items = new GameObject[copy];
		GameObject src = source;
		Vector3 p = this.transform.position;
		Quaternion q = source.transform.rotation;
		for (int i = 0; i < copy; i++) {
			// Copies are placed at the pool's position with the source's rotation.
			items[i] = Instantiate ( src.gameObject, p, q)  as GameObject;
		}
		warmup ();
	}

	void warmup () {
		for (int i = 0, imax = items.Length; i < imax; i++) {
			// Copies are moved far away so that while active for warm-up they stay out of the play
			// area.
			items[i].transform.position = new Vector3(1000, 1000, 0);
			items[i].SetActive(true);
		}
		StartCoroutine (warmupEnd ());
	}




	IEnumerator warmupEnd () {
		yield return new WaitForSeconds (1);
		int i=0;
		int imax = items.Length;
		while(i<imax) {
			items[i].SetActive(false);
			i++;
		}
        AkMonoEvent.warmupEnd();
	}

	public void backToPool( GameObject go ) {
		if (go.activeSelf) {
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Returns null when every copy is active, which includes the whole warm-up second.
	/// </summary>
	public virtual GameObject getFree() {
		for (int i=0; i <copy; i ++) {
			if (!items[i].activeSelf) {
				return items[i];
			}
		}
		return null;
	}
}
