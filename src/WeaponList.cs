/*
 * Scene singleton that gives access to the weapon prefabs listed on the source object's
 * GameObjectList, along with their WeaponBox components. Both arrays are static and filled on
 * first use, so every instance shares whichever list was read first. Each entry in weaponBoxes
 * lines up with the prefab at the same index and is null when that prefab has no WeaponBox.
 */
using UnityEngine;

public class WeaponList : MonoBehaviour 
{
	public GameObject source;
	protected static GameObject[] _list;
	protected static WeaponBox[] _weaponBoxes;
	protected static WeaponList instance = null;
	
	public GameObject[] list
	{
		get
		{
			if(_list == null)
			{
				_list = source.GetComponent<GameObjectList>().items;
			}
			return _list;
		}
	}
	
	public WeaponBox[] weaponBoxes
	{
		get
		{
			if(_weaponBoxes == null)
			{
				GameObject[] items = list;
				_weaponBoxes = new WeaponBox[items.Length];
				for(int i=0, l=items.Length; i<l; i++)
				{
					_weaponBoxes[i] = _list[i].GetComponent<WeaponBox>();
				}
			}
			return _weaponBoxes;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public static WeaponList shared()
	{
		return instance;
	}
}
