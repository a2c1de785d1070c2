/*
 * Keeps one lazily created enemy level as a float, starting at 1 and capped at levelMax, and
 * exposes it truncated to an int. up raises it by a larger step while it is below the hero's
 * level, without passing that level, and by 1 otherwise. down lowers it by a scaled amount but not
 * below 1. Listeners on levelUp are called after up and setLevel.
 */
using UnityEngine;

public class EnemiseLevel {

	public delegate void onUp();
	public onUp levelUp;
	public const int DEBUG_LEVEL = 1;
    public const int levelMax = 25;
	public const int boostInc = 2;
	private float level;
	private static EnemiseLevel instance;

	private EnemiseLevel() {
		reset ();
	}

	public void reset() {
		this.level = 1;
	}

	public static EnemiseLevel shared() {
		EnemiseLevel share;
		if (instance != null) {
			share = instance;
		}else  {
			share = new EnemiseLevel();
			instance = share;
		}
		return share;
	}

	public void down( float amount) {
		float value = level - getInc()* amount;
		if (value < 1) {
			value = 1;
		}
		level = value;
	}

	/// <summary>
	/// Step size grows with hero level: hero level 10 gives 10/25*2+1 = 1.8.
	/// </summary>
	float getInc () {
		return ((float)HeroLevel.shared().getLevel())/levelMax * boostInc + 1;
	}

	public void up() {
		
		if (level < levelMax) {
			int rHeroLevel =HeroLevel.shared().getLevel();
			// Catching up to the hero: level 3 with hero level 10 becomes 4.8; level 9.5 would
			// become 10, not 11.3.
			if(level < rHeroLevel) {
				float inc = getInc();
				level += inc;
				if(level > rHeroLevel) {
					level = rHeroLevel;
				}
			}else {
				level += 1;
			}
			if (level > levelMax) {
				level = levelMax;
			}
			if (levelUp != null) {
				levelUp();
			}
		}
	}

	public void setLevel(int level) {
		if (level > levelMax) {
			level = levelMax;
		}
		this.level = level;
		if (this.levelUp != null) {
			this.levelUp();
		}
    }

    public int getLevel () {
		return (int)level;
	}

	public float getLevelPercent () {
		// Fraction of the maximum, for example 12.5 of 25 gives 0.5.
		return level/levelMax;
	}
}
