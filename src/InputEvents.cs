/*
 * Binds two virtual pads to the player. The moving pad walks mBlob three units along the stick
 * direction and turns it unless firing, while the second pad's stick or button fires mWeapon and
 * stops it on release. isFired stays true while the firing stick is held off-centre, so aiming
 * overrides the walking direction.
 */
using UnityEngine;

public class InputEvents : MonoBehaviour {

	
	public VPadSticky mPadMoving;
	public string mPadMovingName;
	public VPadSticky mPadProj;
	public string mPadProjName;
	public BasicMobile mBlob;
	public WeaponGroup mWeapon;
	
	
	void Start(){
		
		mPadMoving.mHandlerStick += onMove;
		if(mPadProj != null) mPadProj.mHandlerStick += onBulletLaunch;
		if(mPadProj != null) mPadProj.mHandlerButton += onButton;
		
	}
	
	
	void onMove(Vector3 dir, float force){
		if(mBlob!= null){
			mBlob.simpleMove(
				mBlob.tr.position + (dir * 3));
		}
		
		if(!isFired && dir != Vector3.zero){
			updateTowards(ref dir);
		}
			
	}
	
	bool isFired = false;
	
	void onBulletLaunch(Vector3 dir, float force){
		
		if(Vector3.zero == dir){
			isFired = false;
		}else{
			updateTowards(ref dir);
			isFired = true;
		}
		
		if(force > 0){
			
			
			mWeapon.launch(mBlob.tr.position, dir.normalized);
		}else{
			mWeapon.loopEnd();
		}
	}
	
	void onButton(bool press){
		
		if(press){
		
			mWeapon.launch(mBlob.tr.position, movingDir);
		}else{
			
			mWeapon.loopEnd();
		}
	}
	
	Vector3 movingDir;
	/// <summary>
	/// The rotation is aimed at a point 1000 units along dir; movingDir then holds the raw dir for
	/// button shots.
	/// </summary>
	void updateTowards(ref Vector3 dir){
		
		movingDir = BasicMobile.RotateTowardsEuler(mBlob.tr.position + dir * 1000);
		mBlob.tr.rotation = Quaternion.Euler(movingDir);
		
		movingDir = dir;
		
		if(mWeapon != null){
			mWeapon.targetHelper.pDir = dir;
		}
	}




}
