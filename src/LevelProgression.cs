/*
 * Holds per-level tables for weapons and enemies, plus the run's score. CFWeaponBox picks array
 * entries either at the player's stored weapon level or at an enemy level derived from
 * EnemiseLevel. CFEnemise interpolates its stats by EnemiseLevel's percentage. LevelProgression,
 * the scene singleton set in Awake, looks configs up by type and keeps a static score whose rises
 * advance score missions. It also runs a timed coroutine that doubles each point increment.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class CFWeaponBox {
	public WeaponType type;

	public int[] amount;
	public float[] damage;
	public float[] speed;
	public float[] interval;
	public float[] repulsion;

	private int level = -2;

	public static int maxLevel = 5;

	public CFWeaponBox(){
		amount = new int[maxLevel];
		damage = new float[maxLevel];
		speed = new float[maxLevel];
		interval = new float[maxLevel];
		repulsion = new float[maxLevel];
	}

	public bool isActive(){
		return isActive (type);
	}
	public static bool isActive(WeaponType type){
		return PlayerLevel.getWeapon(type) != -1;
	}

	public float getLevelPercent(){
		return (float)getLevel () / (float)getMaxLevel ();
	}

	public int getLevel(bool enemise = false){
		return enemise ? LevelProgression.getLevelForEnemise () : PlayerLevel.getWeapon (type);
	}

	public int getMaxLevel(bool enemise = false){
		// Returns the last valid index, not a count: 4 for the player, 3 for enemies.
		return  (enemise ? LevelProgression.getMaxWeaponLevelForEnemise () : maxLevel) - 1;	
	}

	public T getByLevel<T>(T[] array, bool forEnemise)
	{
		if (!forEnemise) {
			level = PlayerLevel.getWeapon(type);
			// A locked weapon reports -1 (see isActive), so it falls back to the first entry.
			if (level < 0) {
				return array[0];
			}
		} else {
			level = LevelProgression.getLevelForEnemise();
		}
		return array[level];
	}

	public void setByLevel<T>(T[] array, T val, int index){
		array[index] = val;
	}

	public int getAmount(bool forEnemise){
		return getByLevel (amount, forEnemise);
	}
	public float getDamage(bool forEnemise){
		// Divides the damage by the interval at the same level, e.g. damage 10 with interval 0.5
		// gives 20.
		return getByLevel (damage, forEnemise) / getByLevel (interval, forEnemise);
	}

	public float getSpeed(bool forEnemise){
		return getByLevel (speed, forEnemise);
	}

	public float getInterval(bool forEnemise){
		return getByLevel (interval, forEnemise);
	}


	/// <summary>
	/// Возвращает отдачу пули.
	/// </summary>
	/// <returns>The repulsion.</returns>
	public float getRepulsion(bool forEnemise){
		return getByLevel (repulsion, forEnemise);
	}

	/// <summary>
	/// Duration, life bonus and relic life reuse the interval and speed tables and always read the
	/// player's level.
	/// </summary>
	public float getDuration(){
		return getByLevel (interval, false);
	}

	public float getLifeAdd(){
		return getByLevel (speed, false);
	}

	public float getRelicLife(){
		return getByLevel (speed, false);
	}


}

[System.Serializable]
public class CFEnemise {

	public EnemiseType type;

	public float speedStart;
	public float speedEnd;

	public float lifeStart;
	public float lifeEnd;

	public float stoneBuffDurationStart;
	public float sonteBuffDurationEnd;

	public float localAttackDamageMin;
	public float localAttackDamageMax;

	public CFWeaponBox weapon;

	private static float lineral(float min, float max){
		// Example: start 2 and end 6 at a level percentage of 0.25 give 3.
		return ProgressFunctions.lineralRange (min, max, EnemiseLevel.shared ().getLevelPercent ());
	}

	public float getSpeed(){
		return lineral (speedStart, speedEnd);
	}
	public float getLife(){
		return lineral (lifeStart, lifeEnd);
	}

	public float getStoneBuffDuration(){
		return lineral(stoneBuffDurationStart, sonteBuffDurationEnd);
	}

	public int getLocalAttackDamage(){
		// Rounded down: min 2 and max 5 at 0.5 give 3.5, which becomes 3.
		return Mathf.FloorToInt (lineral (localAttackDamageMin, localAttackDamageMax));
	}
}

public class LevelProgression : MonoBehaviour
{
	public CFWeaponBox[] weaponBox;
	public CFEnemise[] enemise;

	private static LevelProgression shared;

	public bool isMultiplier;

	public static float timeMax = 15000f;
	
	public const int maxEnemiseLevel = 25;

	public const int maxWeaponLevel = 4;

    public static Action<bool> evMultiplier;

	private void Awake ()
	{
		// The last LevelProgression to wake becomes the one Shared returns.
		shared = this;

		// Resets the static score for the new scene; the drop causes no mission progress because
		// the setter only forwards positive differences.
		points = 0;
	}

	public static int getLevelForEnemise(){
        
        // Spreads the enemy percentage over weapon levels 0 to 4 and rounds down, e.g. 0.6 gives
        // 2.4, so 2.
        return Mathf.FloorToInt(ProgressFunctions.lineralRange(0f, 4f, EnemiseLevel.shared().getLevelPercent()));
	}
	public static int getMaxWeaponLevelForEnemise(){
        return maxWeaponLevel;
	}
	public void setBoxPointsMultiplier(CFWeaponBox conf){
		// A further box while the multiplier runs extends the current timer instead of starting a
		// second coroutine.
		if (!isMultiplier) {
			StartCoroutine (applyPointMultiplier (conf.getDuration ()));
		}else{
			duration+=conf.getDuration ();
		} 
	}
	private IEnumerator applyPointMultiplier(float time){
		isMultiplier = true;
        if (evMultiplier != null) evMultiplier(isMultiplier);
		duration = time;

		// Each pass zeroes duration and then waits out the time it held, so any time added during
		// the wait by setBoxPointsMultiplier causes another pass.
		while (duration > 0) {
			float mult = duration;
			duration-=mult;
			yield return new WaitForSeconds(mult);
		}
		isMultiplier = false;
        if (evMultiplier != null) evMultiplier(isMultiplier);
	}
	public void incrementPoints ()
	{
		points += incrementPointsValue();
	}

	public int incrementPointsValue ()
	{
		int val = HeroLevel.shared ().getLevel ();
		// Hero level 3 scores 3 points per increment, or 6 while the multiplier is active.
		return isMultiplier ? val * 2 : val;
	}
	
	private float duration;

	public static int points {
		get {
			return _points;
		}
		set {
			int diff = value - _points;
			// Only increases reach reachScore and reachScoreInOneGame missions, passed as the
			// difference from the old total.
			if (diff>0){
				MissionRoot.Shared().eachItem((obj)=>{
					if (obj.param.type == MissionItem.reachScore || obj.param.type == MissionItem.reachScoreInOneGame){
						((MissionRoot.ItemIterator)obj).inc(diff);
					}
				});
			}
			_points = value;
		}
	}
	
	public static LevelProgression Shared (){
		return shared;
	}
	
	public CFEnemise getEnemiseByType(EnemiseType type){
		for (int i=0; i<enemise.Length; i++) {
			if (enemise[i].type==type) return enemise[i];
		}
		return null;
	}

	public CFWeaponBox getWeaponBoxByType(WeaponType type){
		for (int i=0; i<weaponBox.Length; i++) {
			if (weaponBox[i].type == type){
				return weaponBox[i];
			}
		}
		return null;
	}
	private static int _points;
}
