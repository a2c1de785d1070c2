/*
 * A singleton marker, the last instance to wake, that attach reparents onto a target, centres and
 * shows.
 */
using UnityEngine;

public class Hightlighter : MonoBehaviour {

	public TweenScale ts;
	public AkSpin spin;
	public GameObject render;
	private Transform _tr;
	public Transform tr{
		get{
			if(_tr == null) _tr = transform;
			return _tr;
		}
	}
	
	
	
	static Hightlighter instance;
	
	
	Vector3 spineRotation;
	Vector3 tweenScaleFrom;
	Vector3 tweenScaleTo;
	float tweenDuration;
	
	/// <summary>
	/// The inspector's spin and tween values are kept as a base, so attach scales from them instead
	/// of compounding earlier sizes. A relativeSize of 2 doubles the spin speed, both tween scales
	/// and the duration.
	/// </summary>
	void Awake(){
		instance = this;
		
		
		spineRotation = spin.rotationsPerSecond;
		tweenScaleFrom = ts.from;
		tweenScaleTo = ts.to;
		tweenDuration = ts.duration;
	}
	
	public static Hightlighter share(){
		return instance;
	}
	
	
	public void attach(Transform parent, float relativeSize = 1){
		tr.parent = parent;
		tr.localPosition = Vector3.zero;
		
		spin.rotationsPerSecond = spineRotation * relativeSize;
		ts.from = tweenScaleFrom * relativeSize;
		ts.to = tweenScaleTo * relativeSize;
		ts.duration = tweenDuration * relativeSize;
		
		render.SetActive(true);
	}
	
	public void hide(){
		render.SetActive(false);
	}
	
	
}
