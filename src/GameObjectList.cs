/*
 * Holds an inspector-filled prefab array; BonusBoxSpawn pools one copy per entry.
 */
using UnityEngine;

public class GameObjectList : MonoBehaviour
{
	public GameObject[] items;
}
