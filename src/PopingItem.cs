/*
 * Serializable data for weighted random spawning: pools with integer weights, collected into
 * groups that are only eligible within a level range.
 */
using UnityEngine;


[System.Serializable] public class percentRang {
	public float start;
	public float end;
}

[System.Serializable] public class PopingItem {
	public Pool source;
	public int propbability;
}



[System.Serializable] public class PopingItemGroup {
	public string name;
	public percentRang visibilityRang;
	public int propbability;
	public PopingItem[] items;
	private int totalProbaility = -1;
	
	/// <summary>
	/// Weights are summed once and cached. With weights 2 and 3 the total is 5; a roll of 0 or 1
	/// picks the first item and 2 to 4 the second.
	/// </summary>
	public  PopingItem getRandomItem () {
		if (totalProbaility < 0) {
			totalProbaility = 0;

			for (int i =0; i < items.Length; i++) {
				totalProbaility += items[i].propbability;
			}
		}

		int pRandom = Random.Range(0, totalProbaility);
		int index = 0;
		for (int i =0; i < items.Length; i++) {
			index +=items[i].propbability;
			if (index > pRandom) {
				return items[i];
			}
		}
		// Reached only when the roll passes every weight, as with a total of 0.
		return items[0] ;
		

	}
	public bool isVisible( float level) {
		// Both ends of the range are inclusive.
		return level >= this.visibilityRang.start && level <= this.visibilityRang.end;
		}
}
