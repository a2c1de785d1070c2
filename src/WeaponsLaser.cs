using UnityEngine;

// Continuous beam: while the stick is held it hits the first enemy straight ahead once per interval
// (options.interval hits a second), spending one ammo unit per hit. The unit being spent fills
// getAmountBuffeur (0..1) for the ammo bar, and drains back when the stick is released.
public class WeaponsLaser : WeaponsBase
{
	protected Vector3 dir = Vector3.forward;
	bool isLoop = false;
	float buffeur = 0;
	EventBullet eb;

	public override void Awake ()
	{
		base.Awake ();
		type = WeaponType.laser;
		fired = PlayerAnimationFired.laser;
		eb = new EventBullet();
		eb.weaponType = type;
		eb.apply = apply;
	}

	public float getAmountBuffeur ()
	{
		return buffeur;
	}

	public override void loopLaunch (Vector3 origin, Vector3 dir)
	{
		this.dir = dir;
		if(anim){
			anim.setWeapon(this.fired, this.hand);
		}
		if(!isLoop){
			isLoop = true;
			if (pOut)
				pOut.gameObject.SetActive (true);
			if (particleSystem)
				particleSystem.Play ();
		}
	}

	public override void loopEnd ()
	{
		if(!isLoop) return;
		isLoop = false;
		if (pOut)
			pOut.gameObject.SetActive (false);
		if (particleSystem)
			particleSystem.Stop ();
		if(anim){
			anim.setWeapon(PlayerAnimationFired.none, this.hand);
		}
	}

	void Update ()
	{
		float rate = Time.deltaTime * options.interval;
		if(isLoop){
			buffeur += rate;
			if(buffeur >= 1){
				buffeur -= 1;
				intervalApply();
				checkAmount();
			}
		} else {
			buffeur = Mathf.Max(0, buffeur - rate);
		}
	}

	void intervalApply ()
	{
		Vector3 origin = pOut ? pOut.position : tr.position;
		RaycastHit hit;
		// Starts behind the muzzle like the bullets, so an enemy touching the muzzle is still hit.
		if(Physics.Raycast(origin - dir * 1.75f, dir, out hit, Mathf.Infinity, 1 << (int)Layers.enemy)){
			EventsListener el = hit.collider.GetComponent<EventsListener>();
			if(el){
				eb.damage = options.damage;
				eb.repulsion = options.repulsion;
				eb.repulsionDir = dir;
				el.Raise(eb);
			}
		}
	}

	void OnDisable ()
	{
		loopEnd();
	}

	protected override void visualLevelTweak ()
	{
		if (particleSystem) {
			CFWeaponBox wb = this.getWeaponBox(type);
			float level = wb.getLevel(options.enemise != null);
			float maxLevel = wb.getMaxLevel(options.enemise != null);
			// Beam size grows from 1.3 at level 0 to 3.0 at max level, as the gun's particles do.
			particleSystem.startSize = ((level / maxLevel) * 1.7f) + 1.3f;
		}
	}
}
