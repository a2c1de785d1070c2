/*
 * Keeps one pooled, inactive copy of every bonus box prefab and, after a 1.5 s start delay, shows
 * free ones at random spots away from the player and from boxes already shown. Start fills four
 * parallel arrays that share the prefab list's index, and the run coroutine reads them to count
 * active boxes, pick a free slot, check it against readiness and game limits, and place it. A box
 * counts as taken while its GameObject is active, so a box held as a weapon keeps its type from
 * respawning.
 */
using UnityEngine;
using System.Collections;

public class BonusBoxSpawn : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so share returns the last spawner to wake, or null before any Awake.
	/// </summary>
	static BonusBoxSpawn instance;
	public Transform player;
	protected float radiusSqrt;
	
	public float wait = 5;
	public int max = 3;
	public float radius = 6;
	public GameObject bonusList;
	
	protected GameObject[] items;
	protected GameObject[] loaded;
	protected Transform[] loadedTr;
	protected WeaponBox[] weaponBox;
	
	
	private void Awake(){
		instance = this;
	}

	public static BonusBoxSpawn share(){
		return instance;
	}
	
	/// <summary>
	/// Linear search that returns the first pooled box of that type or null; it needs Start to have
	/// filled the array first.
	/// </summary>
	public WeaponBox find(WeaponType type){
		for (int i = 0; i < weaponBox.Length; ++i) {
			if( weaponBox[i].type == type)
				return weaponBox[i];
		}
		
		return null;
	}
	
	void Start ()
	{
		items = bonusList.GetComponent<GameObjectList>().items;
		
		radiusSqrt = radius * radius;
		
		loaded = new GameObject[items.Length];
		loadedTr = new Transform[items.Length];
		weaponBox = new WeaponBox[items.Length];
		
		for (int i = 0; i < items.Length; ++i) {
			loaded[i] = Instantiate(items[i], Vector3.zero, Quaternion.identity) as GameObject;
			loaded[i].SetActive(false);
			loadedTr[i] = loaded[i].transform;
			weaponBox[i] = loaded[i].GetComponent<WeaponBox>();
		}
		
		StartCoroutine(autopopingDelay());
	}

	public void autopoping(bool act){
		if( act ){
			StartCoroutine(run());
		} else {
			// Also cancels a pending autopopingDelay, since both coroutines run on this component.
			StopAllCoroutines();
		}
	}

	IEnumerator autopopingDelay(){
		yield return new WaitForSeconds(1.5f);
		this.autopoping(true);
	}

	IEnumerator run(){
		while (true) {
			int inUseItem = 0;
			for (int i = 0; i < items.Length; ++i) {
				if( loaded[i].activeSelf )
					inUseItem++;
			}
			
			// Each pass spawns at most one box. With wait 5, a blocked candidate is retried after
			// 1 s instead of 5.
			if( inUseItem < max ){
				int arrPos = getRandomFreeItemPos();
				if( arrPos > -1 ){
					GameObject go = loaded[arrPos];
					WeaponBox wb = weaponBox[arrPos];
					if( wb.getIsBoxReady() == false)
					{ // need delay
						yield return new WaitForSeconds(wait * 0.2f);
						continue;
					}
					
					if( wb.type == WeaponType.mine && MineItem.getItemsCount() > 2)
					{ // restrict
						yield return new WaitForSeconds(wait * 0.2f);
						continue;
					}
					if( wb.type == WeaponType.relicAddLife && GPRelic.Shared().getHealt().isFull())
					{ // restrict
						yield return new WaitForSeconds(wait * 0.2f);
						continue;
					}
					
					Vector3 pos = getRandomSpote();
					// Vector3.zero means getRandomSpote found no spot far enough away, so the full
					// interval is waited.
					if( pos == Vector3.zero)
					{
						yield return new WaitForSeconds(wait);
						continue;
					}
					
					// user safe
					if(Physics.CheckSphere(CTHero.Shared().tr.position, 4, (1<<1)|(1<<4))){
						// Anything on layers 1 or 4 within 4 units of the hero holds back the
						// spawn.
						yield return new WaitForSeconds(wait * 0.2f);
						continue;
					}
					
					pos.y = 1.1f;
					
					go.transform.position = pos;
					
					go.SetActive(true);
				}
			}
			yield return new WaitForSeconds(wait);
		}
	}

	Vector3 getRandomSpote(){
		// Random.Range with ints excludes the upper bound, so the first surface index is 0, 1 or
		// 2. rangLooping then steps searchAt until it reports looped.
		int start = Random.Range(0,3), searchAt = start;
		bool looped;

		do {
			Vector3 pos = SpwanSurface.shared().getSpote(searchAt, 5.5f);
			if( isFarEnought(pos))
				return pos;
			searchAt = Helper.rangLooping(0, 2, start, searchAt, out looped);
		} while(!looped);

		return Vector3.zero;
	}

	bool isFarEnought(Vector3 pos){
		var playerPos = this.player.transform.position;
		// The player check uses radiusSqrt * 2, so the player distance is radius * sqrt(2),
		// about 8.5 for radius 6; it holds even when no box is shown.
		if( (pos - playerPos).sqrMagnitude < radiusSqrt * 2)
			return false;
		// Only active boxes count. A spot closer than radius (6) to any of them is rejected.
		for (int i = 0; i < loaded.Length; ++i) {
			if(!loaded[i].activeSelf)
				continue;
			if( (pos - loadedTr[i].position).sqrMagnitude < radiusSqrt)
				return false;
		}
			
		return true;
	}
	
	int getRandomFreeItemPos(){
		int len = loaded.Length;
		// Scans up from a random index and then down from the same index, so every slot is tried
		// and the start is random. Returns -1 when every slot is active or its type is inactive.
		int reStart = Random.Range(0, len);
		for (int i = reStart; i < len; ++i) {
			if( !loaded[i].activeSelf && isActive(i))
				return i;
		}
		
		for (int i = reStart; i > -1; --i) {
			if( !loaded[i].activeSelf && isActive(i))
				return i;
		}
		
		return -1;
	}
	
	bool isActive(int pos){
		return CFWeaponBox.isActive( weaponBox[pos].type); 
	}
	



}
