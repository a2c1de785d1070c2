/*
 * Base repeating-fire weapon. loopLaunch records the aim and starts intervalLaunch once, and
 * intervalLaunch then fires intervalApply every actionLoop seconds until loopEnd clears isLoop.
 * Subclasses change what one shot does and how the level scales the visuals. Every shot spends one
 * unit of the held box through checkAmount.
 */
using UnityEngine;
using System.Collections;

public class WeaponGun : WeaponsBase
{
	protected Vector3 origin = Vector3.zero;
	protected Vector3 dir = Vector3.forward;
	protected bool isLoop = true;
	bool isInCorouting = false;
	public PoolBulletItem pool;
	public string poolName;
	public LayerMask bulletLayerMask;
	
	private EventBullet _eb;
	private EventBullet eb {
		get {

			if(_eb == null){
				// Built once and reused for every shot; intervalApply rewrites damage and
				// repulsion before each shot.
				_eb = new EventBullet();
				_eb.weaponType = type;
				_eb.apply = apply;
			}
			return _eb;
		}
	}

	public override void Awake ()
	{
		base.Awake ();
		type = WeaponType.gun;
		if (poolName != string.Empty) {
			GameObject poolPx = GameObject.Find (poolName);
			pool = poolPx.GetComponent<PoolBulletItem> ();
		}
	}
	
	public override void loopLaunch (Vector3 origin, Vector3 dir)
	{
		this.origin = pOut ? pOut.position : origin;
		this.dir = dir;
		isLoop = true;
		if(anim){
			var animState = anim.setWeapon(this.fired, this.hand);
			// actionLoop is clip length divided by interval. A 0.5 s clip at interval 2 gives
			// actionLoop 0.25 s, with the clip played at double speed to fit. Without anim,
			// actionLoop keeps its inspector value.
			actionLoop = animState.length / options.interval;
			animState.speed = options.interval;
		}
		// While the coroutine is running, a new call only updates origin and direction.
		if( !isInCorouting) {
			this.startInterval();
		}
	}
	
	protected virtual void startInterval(){
		StartCoroutine (intervalLaunch());
	}

	public override void loopEnd()
	{
		isLoop = false;
	}
	
	protected IEnumerator intervalLaunch()
	{
		if (pOut)
			pOut.gameObject.SetActive (true);
		if (particleSystem)
			particleSystem.Play ();
		// The do-while fires at least once even if loopEnd arrives first. Each cycle waits
		// actionDelay*actionLoop, shoots, then waits the rest; for example, 0.179 of 0.25 s is
		// about 0.045 s before the shot.
		do {
			isInCorouting = true;
			if(actionDelay > 0){
				yield return new WaitForSeconds(actionDelay * actionLoop);
			}
			intervalApply ();
			yield return new WaitForSeconds(actionLoop - actionDelay * actionLoop);
			intervalApplyEnd();
		} while(isLoop);
		isInCorouting = false;
		if (pOut)
			pOut.gameObject.SetActive (false);
		if (particleSystem) {
			particleSystem.Stop ();
			particleSystem.Clear ();
		}
		// clean animation
		if(anim){
			anim.setWeapon(PlayerAnimationFired.none, this.hand);
		}
	}

	void OnDisable(){
		loopEnd();
		// resetCoroutine clears isInCorouting; otherwise loopLaunch would never restart firing
		// after the component is re-enabled.
		resetCoroutine();
	}
	
	void OnEnable(){
		if(pOut)
			pOut.gameObject.SetActive( false );
	}

	protected override void visualLevelTweak ()
	{
		if (particleSystem) {
			CFWeaponBox wb = this.getWeaponBox(type);
			float level = wb.getLevel(options.enemise != null);
			float maxLevel = wb.getMaxLevel(options.enemise != null);
			float interval = wb.getInterval(options.enemise != null);
			// Particle size runs from 1.3 at level 0 to 3.0 at max level.
			particleSystem.startSize = ((level / maxLevel) * 1.7f) + 1.3f;
			particleSystem.emissionRate = interval*3;
		}
	}

	public virtual void intervalApply ()
	{
		eb.damage = options.damage;
		eb.repulsion = options.repulsion;
		BulletParticle.EmitParticle(BulletParticle.defaultPs, pOut.position, dir, options.speed, bulletLayerMask, eb, ignoreCap);
		soundFx();
		checkAmount();
	}
	
	protected virtual void soundFx(){
		if( apply == EventBulletApply.relic){
			SoundFxBox.Shared().playHandGun( tr.position, false);
		} else {
			SoundFxBox.Shared().playHandGun( Vector3.zero, true);
		}
	}
	
	protected void getContactPointAndCollider(out Vector3 contactPoint, out Collider collider){
		RaycastHit hit;
		// Casting from 5 units behind the muzzle catches colliders sitting right at it. A miss
		// returns Vector3.zero and null.
		if(Physics.Raycast(pOut.position - dir * 5, dir, out hit, float.PositiveInfinity, bulletLayerMask)){
			contactPoint = hit.point;
			collider = hit.collider;
		} else {
			contactPoint = Vector3.zero;
			collider = null;
		}
	}

	public virtual void intervalApplyEnd ()
	{
			
	}

	public override void resetCoroutine ()
	{
		base.resetCoroutine ();
		isInCorouting = false;
	}
	

}
