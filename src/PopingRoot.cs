/*
 * Spawns pooled objects at a fixed height through a static instance set in Awake. On Start and on
 * each enemy levelUp it records which groups are visible at the current cycle fraction and their
 * total weight, then advances the cycle counter. manualRun takes an object from a given pool or
 * from a weighted pick of group then item, places it at the given spot facing the local origin,
 * activates it and puts its rigidbody to sleep.
 */
using UnityEngine;

public class PopingRoot : MonoBehaviour {

	public Material ghostMaterial;
    public float interval = 1;
	public float height;
	public PopingItemGroup[] items;
	public int cicleLevel;
	protected int currentCicleLevel;
	public int[] itemIndex;
	protected int totalProbability;
	private static PopingRoot instance;

	public static Material getGhostMaterial () {
		return instance.ghostMaterial;
	}
	
	void Awake() {
		instance = this;
	}
	 
	public static PopingRoot shared() {
		return instance;
	}
	
	void Start () {
		itemIndex = new int[items.Length];
		EnemiseLevel.shared().levelUp += reloadProbability;
		reloadProbability();
	}
	
	void reloadProbability () {
		// With cicleLevel 10 and currentCicleLevel 3 the fraction is 0.3, which is compared with
		// each group's visibility range.
		float level =(float)this.currentCicleLevel/(float) this.cicleLevel;
		this.totalProbability = 0; 
		int index = 0;		
		for ( int i = 0, imax = items.Length; i < imax; i ++)  {
			if(items[i].isVisible(level)) {
				totalProbability += items[i].propbability;
				// Only the first index entries are rewritten; the weighted pick stops within them
				// because its roll stays below totalProbability.
				this.itemIndex[index] = i;
				index++;
			}
		}

		// The counter stops one below cicleLevel, so the fraction never reaches 1.
		if(this.currentCicleLevel + 1 < this.cicleLevel) {
			this.currentCicleLevel ++;
		}
	}
	 
    
	
	public bool manualRun () {
        GameObject go;
		return manualRun(out go);
	}

	public bool manualRun ( out GameObject go) {
		return manualRun(out  go, Vector3.zero);
		 
	}
	
	public bool manualRun(out GameObject go, Vector3 place, Pool pool = null) {
		if (pool != null) {
			go = pool.getFree();			
		} else {
            PopingItem item = this.getRandomItem();
            go = item.source.getFree();
        }
		
		if (go != null) {
			// The caller's height is replaced by this root's height.
			place.y = height;
			Transform transform = go.transform;
            // Points the object from its spot back toward the local origin.
            transform.localRotation = Quaternion.LookRotation(-place);
			transform.localPosition = place;
			go.SetActive(true);
			// Sleep halts the rigidbody's simulation until it is woken.
			go.rigidbody.Sleep();
			return true;
		}
		return false;
	}
	 

	
	PopingItem getRandomItem () {
		int pRandom = Random.Range(0, this.totalProbability);
		int index = 0;
		for (int i =0; i < itemIndex.Length; i++) {			
			index +=items[itemIndex[i]].propbability;
			if (index > pRandom) {				
				return items[itemIndex[i]].getRandomItem();
			}
		}
		
		// Reached only if no visible group's weight covers the roll.
		return items[0].getRandomItem();
	}
}
