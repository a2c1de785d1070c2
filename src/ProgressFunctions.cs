/*
 * Maps a progress value onto a min–max range, either linearly or through an arcsine curve.
 */
using UnityEngine;

public class ProgressFunctions
{

	public static float lineralRange (float min, float max, float levelPercent)
	{
		return min + (max - min) * levelPercent;
	}

	public static float curveRangeX (float min, float max, float x)
	{
		return min + (max - min) * Mathf.Asin (x * (Mathf.PI / 4f) * (x * (Mathf.PI / 3f)));
	}
}
