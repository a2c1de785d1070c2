/*
 * Names Unity layer indices (0 to 31) used across the game; 1 << Layer.x gives the matching layer
 * mask bit.
 */
using UnityEngine;

public class Layer  {
	public const int floor = 13;
	public const int enemies = 12;
	public const int attack = 10;
	public const int bullet = 15;
	public const int bulletHull = 16;
	public const int bonusExplose = 17;
	public const int bonus = 18;
	public const int blob = 9;
	public const int cone = 19;
	public const int relic = 11;
	public const int relicRender = 19;
	public const int vPadLeft = 21;
	public const int vPadRight = 22;
	public const int onlyhero = 26;
	/// <summary>
	/// Index 0 is Unity's built-in Default layer.
	/// </summary>
	public const int kdefault = 0;
	public const int puddleBlood = 27;
	public const int speedTrigger = 28;
	public const int uimodal = 29;
	public const int bulletEnemise = 30;
}
