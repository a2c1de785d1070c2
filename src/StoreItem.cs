/*
 * Plain data for a store entry: weapon type, costs and key name.
 */
using UnityEngine;

public class StoreItem {

	public WeaponType type;
	public int[] cost;
	public string keyName;
}
