/*
 * Holds the hero's level in a lazily created singleton, read from KeyValueStorage on first use
 * (default 1) and written back on every change; onUp fires only on non-silent changes.
 */
using UnityEngine;

public class HeroLevel {
	public const int levelMax = 26;

	private static HeroLevel instance;

	private static string heroLevelKey = "HeroLevel";

	public delegate void levelUp();

	public levelUp onUp;

	private int level = -1;

	private HeroLevel(){
		level = KeyValueStorage.shared ().getInt (heroLevelKey, 1);
	}

	public static HeroLevel shared(){
		if (instance == null) {
			instance = new HeroLevel ();
		}
		return instance;
	}

	public int getLevel(){
		return level;
	}

	public float getLevelPercent(){
		// Level 13 gives 0.5, and level 1 gives about 0.04 rather than 0.
		return level / (float)levelMax;
	}

	public void setLevel(int level, bool silent = false){
		if (level > levelMax) level = levelMax;
		if (level < 1) level = 1;
		this.level = level;
		KeyValueStorage.shared ().setInt (heroLevelKey, level).save ();
		if (onUp != null && !silent) {
			onUp ();
		}
	}

	public void up(bool silent = false){
		setLevel (getLevel () + 1, silent);
	}
}
