/*
 * Works like Pool but keeps and hands out a component T of each copy. It builds its copies in
 * Start rather than Awake, rotates them with the pool's own transform, and starts the AkMonoEvent
 * warm-up inside warmup.
 */
using UnityEngine;
using System.Collections;

public class PoolComponent<T> : MonoBehaviour where T : Component {
	public GameObject source;
	public int copy = 1;
	protected T[] items;

    void Start() {
        items = new T[copy];
		// Source must carry a T; each copy's own T is taken from the new instance.
		T src = source.GetComponent<T>();
		Vector3 p = this.transform.position;
		Quaternion q = this.transform.rotation;
		for (int i = 0; i < copy; i++) {
			GameObject obj = Instantiate ( src.gameObject, p, q)  as GameObject;
			items[i] = obj.GetComponent<T>();
			
		}
        warmup();
    }

    void warmup()
    {
        AkMonoEvent.warmupStart();
		for (int i = 0, imax = items.Length; i < imax; i++) {
			items[i].transform.position = new Vector3(1000, 1000, 0);
			items[i].gameObject.SetActive(true);
		}
		StartCoroutine (warmupEnd ());
	}
	
	
	
	
	IEnumerator warmupEnd () {
		yield return new WaitForSeconds (1);
		int i=0;
		int imax = items.Length;
		while(i<imax) {
			items[i].gameObject.SetActive(false);
			i++;
		}
        AkMonoEvent.warmupEnd();
	}

    /// <summary>
    /// Free means the copy's GameObject is inactive; returns null when all are active, including
    /// during warm-up.
    /// </summary>
    public virtual T getFree()
    {
        for (int i = 0; i < copy; i++) {
            if (!items[i].gameObject.activeSelf)
            {
                return items[i];
            }
        }
        return null;
    }
}
