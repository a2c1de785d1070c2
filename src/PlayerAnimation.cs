/*
 * Drives a legacy Animation with a body clip and a blended hand clip chosen from move state, fire
 * state and hand. Setters only record state, and Update calls play for each of the three values
 * that changed since the last frame. play crossfades the body clip and blends the hand clip, but
 * does nothing until a started landing clip has run its length. die stops Update from replaying
 * clips until the component is enabled again.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimation : MonoBehaviour {

	public Animation anim;
	private PlayerAnimationMove lastStateMove;
	private PlayerAnimationFired lastStateFired;

	private PlayerAnimationMove stateMove;
	private PlayerAnimationFired stateFired;
	private AnimationState animRun;
	private AnimationState animHand;
	private bool isDying;
	private WeaponHand hand;
	private WeaponHand lastHand;
	private float disablePlay;
	private const float RANG_SPEED_REDUCE = 30f;
    private bool isImpact;

    public delegate void shotgunDelegate();

	public void setSpeed( float speed ) {
		// animRun is only set in Start, so earlier calls change the state but not the clip speed;
		// speed 60 gives an animation speed of 2.
		if(animRun) {
			animRun.speed = speed/RANG_SPEED_REDUCE;
			animHand.speed = animRun.speed; 
		}
		if (speed > 0.1) {
			stateMove = PlayerAnimationMove.run;
		} else {
			stateMove = PlayerAnimationMove.idle;
		}
	}

	public AnimationState setWeapon(PlayerAnimationFired fired, WeaponHand wh) {
		this.hand = wh;
		this.stateFired = fired;
		// Returns the state of the hand clip that matches the new fire state and hand.
		return anim [getHandAnimation ()];
	}

	public void setHand(WeaponHand wh) {
		hand = wh;
	}

	void Start () {
		animRun = anim["run"];
		animHand = anim["run_hand"];

		play ();
			
	}

    void Update () {
        if (this.isDying)
            return;

		if (this.lastStateMove != this.stateMove) {
			lastStateMove = this.stateMove;
			play();
		}

		if (this.lastStateFired != this.stateFired) {
			lastStateFired = this.stateFired;
			play ();
		}

		if (this.hand != this.lastHand) {
			lastHand = this.hand;
			play();
		}
	}

	void play() {
		// disablePlay is set by landing to the moment its clip ends.
		if(disablePlay< Time.timeSinceLevelLoad) {
			anim.CrossFade ( getBodyAnimation() );
			string anm = getHandAnimation();
			// An empty name means no hand layer is blended for this state.
			if (anm != string.Empty) {
				anim.Blend(anm, 6);
			}
		}
	}



	string getBodyAnimation () {
		if (stateMove == PlayerAnimationMove.run)
			return "run";
		return "idle";

	}

	/// <summary>
	/// Any weapon fire state picks its own clip regardless of movement; only with none while
	/// running does the hand choose run_hand_2 or run_hand.
	/// </summary>
	string getHandAnimation () {
		switch(stateFired) {
			case PlayerAnimationFired.fired :
			    return "fired";
			case PlayerAnimationFired.shotgun :
				return "shotgun";
			case PlayerAnimationFired.rocketgun :
				return "rocketgun";
			case PlayerAnimationFired.laser :
				return "laser";
			case PlayerAnimationFired.minegun :
				return "minegun";
		case PlayerAnimationFired.none:
			if (stateMove == PlayerAnimationMove.run) {
					switch(this.hand) {
						case WeaponHand.two:
							return "run_hand_2";
						case WeaponHand.one:
						case WeaponHand.none:
							return "run_hand";
					}
			}	
			return string.Empty;
			default:
				return string.Empty;
		}
		
	}

	public float landing () {
		// Blocks play for the clip length and returns that length to the caller.
		float anim_time = anim["landing"].length; 
		this.disablePlay = Time.timeSinceLevelLoad + anim_time;
		anim.Play("landing");
		return anim_time;
	}

	public float die() {
		this.isDying = true;
		anim.Play ("die");
		return this.anim ["die"].length;
	}

	public void OnEnable() {
		this.isDying = false;
	}

	public void reset() {
		this.gameObject.SampleAnimation (this.anim ["idle"].clip, 0);
	}

    public void impact()
    {
        // Prevents stacking impact blends until impactReady clears the flag after one clip length.
        if (this.isImpact) return;
        this.isImpact = true;
        anim.Blend("impact", 12);
        StartCoroutine(this.impactReady(anim["impact"].length));
    }

    public IEnumerator impactReady(float wait)
    {
        yield return new WaitForSeconds(wait);
        this.isImpact = false;
    }
}
