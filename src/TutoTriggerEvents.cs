/*
 * Registers every instance in a static list so tutorial code can act on all triggers of one Type.
 * Trigger enter and exit are broadcast through static actions that carry the instance. Colliders
 * start disabled in Awake and fire only after activeCollider turns them on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutoTriggerEvents : MonoBehaviour {

	public static Action<TutoTriggerEvents> evTriggerEnter;
	public static Action<TutoTriggerEvents> evTriggerExit;
	/// <summary>
	/// Instances add themselves in Awake and remove themselves in OnDestroy.
	/// </summary>
	protected static List<TutoTriggerEvents> selfList = new List<TutoTriggerEvents>();

	public Type type = Type.relic;
	public Transform tr {get; set;}
	protected Collider collider;
	public Component option;
	
	public static void eachForType(Type type, Action<TutoTriggerEvents> callback){
		for (int i = 0; i < selfList.Count; ++i) {
			if( selfList[i].type == type)
				callback(selfList[i]);
		}
	}

	public static void activeCollider(Type type, bool act){
		for (int i = 0; i < selfList.Count; ++i) {
			if( selfList[i].type == type)
				selfList[i].activeCollider(act);
		}
	}


	void Awake(){
		this.collider = GetComponent<Collider>();
		this.collider.enabled = false;
		this.tr = transform;
		selfList.Add(this);
	}

	void OnDestroy(){
		selfList.Remove(this);
	}

	void OnTriggerEnter(Collider other){
		// The action is null when nobody has subscribed, hence the check.
		if(evTriggerEnter != null)
			evTriggerEnter(this);
	}
	public void OnTriggerExit(Collider other){
		if(evTriggerExit != null)
			evTriggerExit(this);
	}

	public void activeCollider(bool act){
		this.collider.enabled = act;
	}



	
	public enum Type{
		relic, speedTrigger, weaponCatch
	}
	
	
}
