/*
 * Loads scene idLevel, either at once or after wait seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Простой скрипт для запуска уровня.
/// </summary>
public class LoadLevel : MonoBehaviour
{
	
	public float		wait;
	public int			idLevel = 1;
	
	void Start(){
		// WaitForSeconds runs on scaled time, so a timeScale left at 0 would stall the delayed
		// load.
		Time.timeScale = 1;
		if (wait == 0)
			Application.LoadLevel (idLevel);
		else
			StartCoroutine (waitAndLoad ());
	}
	
	IEnumerator waitAndLoad()
	{
		yield return new WaitForSeconds (wait);
		Application.LoadLevel (idLevel);
	}
}
