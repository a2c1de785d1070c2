/*
 * Owns the player's weapons and the held WeaponBox. A pickup calls switchWeapon, launch and
 * loopEnd pass fire input to the current weapon, and Update returns to the default weapon once the
 * held box's ammo reaches zero. Returning to the default goes through swtichBox(null), which frees
 * the old box and turns the drop button off.
 */
using UnityEngine;

public class WeaponGroup : MonoBehaviour
{
	public VPadSticky firePad;
	protected WeaponsBase defaultWeapons;
	public WeaponType defaultWeaponType;
	public TargetHelper targetHelper;
	public WeaponsBase[] weapons;
	
	/// <summary>
	/// Set in Awake; Shared returns the last group to wake.
	/// </summary>
	private static WeaponGroup instance;
	private Transform _tr;
	public Transform tr {
		get {
			if( _tr == null){
				_tr = transform;
			}
			
			return _tr;
		}
	}
	private WeaponsBase currentWeapon;
	private WeaponType currentType;
	private WeaponBox weaponBox;
	private BasicMobile mobile;
	
	public WeaponBox getWeaponBox(){
		return weaponBox;
	}

	public WeaponsBase getWeapon(){
		return currentWeapon;
	}
	
	void Awake ()
	{
		instance = this;
		targetHelper = GetComponent<TargetHelper>();
		mobile  = GetComponent<BasicMobile>();

		for (int i = 0; i < weapons.Length; ++i) {
			// Each weapon reloads its options whenever DataRefresh raises change.
			DataRefresh.shared().change += weapons[i].updateOption;
		}
	}
	
	void Start ()
	{
		for (int i = 0; i < weapons.Length; ++i) {
			// The last weapon matching defaultWeaponType wins. If none match, currentWeapon is
			// null and currentWeapon.loadOption throws.
			if( weapons[i].getWeaponType() == this.defaultWeaponType )
				defaultWeapons = weapons[i];
		}
		
		currentWeapon = defaultWeapons;
		currentWeapon.loadOption();
		currentWeapon.showWeapon();
		firePad.setPadType( currentWeapon.padType, false);
		
		DropBoxCore.shared().evClick += dropWeapon;
	}
	
	public WeaponType getCurrentType(){
		return currentType;
	}
	
	/// <summary>
	/// The box is passed before the loop starts, so its first shot spends that box's ammo.
	/// </summary>
	public void launch (Vector3 origin, Vector3 dir)
	{
		currentWeapon.setBox(this.weaponBox);
		// Weapons always receive a unit direction.
		currentWeapon.loopLaunch(origin, dir.normalized);
	}

	public void loopEnd(){
		currentWeapon.loopEnd();
	}
	
	public static WeaponGroup Shared ()
	{
		return instance;
	}
	
	public void switchWeapon (System.Type type, WeaponBox wb, WeaponType wType)
	{
		for (int i = 0; i < weapons.Length; ++i) {
			// This is an exact runtime type match, so asking for WeaponGun does not pick a
			// subclass such as WeaponRifle.
			if(weapons[i].GetType() == type){
				currentWeapon.hideWeapon();
				currentWeapon = weapons[i];
				currentWeapon.loadOption();
				currentType = wType;
				this.swtichBox(wb);
				currentWeapon.showWeapon();
				firePad.setPadType( currentWeapon.padType, false);
				return;
			}
		}
		// No weapon of that type was found, so the group falls back to the default weapon.
		currentWeapon.hideWeapon();
		currentWeapon = defaultWeapons;
		currentWeapon.loadOption();
		currentType = this.defaultWeaponType;
		currentWeapon.showWeapon();
		firePad.setPadType( currentWeapon.padType, false);
	}
	
	void Update ()
	{
		targetHelper.pxOut = currentWeapon.pOut.position;
		targetHelper.enabled = currentWeapon.withHelper;
		
		if(weaponBox == null) return;
		// amount is spent by WeaponsBase.checkAmount. swtichBox then frees the empty box, which
		// resets and deactivates itself.
		if (weaponBox.amount <= 0) {
			this.swtichBox (null);
			this.currentWeapon = this.defaultWeapons;
			this.currentType = this.defaultWeaponType;
			this.currentWeapon.showWeapon ();
			firePad.setPadType( currentWeapon.padType, false);
		}
		
		targetHelper.enabled = currentWeapon.withHelper;
	}
	
	void swtichBox (WeaponBox newBox)
	{
		currentWeapon.hideWeapon();
		currentWeapon.loopEnd ();
		if(this.weaponBox != null)
			weaponBox.free (tr.position, mobile.getTargetDir());
		
		weaponBox = newBox;
		if (newBox != null)  {
			// Raises WeaponBox.onWeaponBoxChange with the new box's type.
			newBox.notify ();
		}
		
		if(weaponBox == null){
			DropBoxCore.shared().setActive(false);
		} else {
			DropBoxCore.shared().setActive(true);
		}
		DataRefresh.shared().updateWeaponBox(this);
	}
	
	public void dropWeapon ()
	{
		if (this.weaponBox != null) {
			this.swtichBox (null);
			this.currentWeapon = this.defaultWeapons;
			this.currentType = this.defaultWeaponType;
			this.currentWeapon.showWeapon ();
			firePad.setPadType( currentWeapon.padType, false);
		}
	}
	
	public bool haveWeapon ()
	{
		return this.weaponBox != null;
	}

}
