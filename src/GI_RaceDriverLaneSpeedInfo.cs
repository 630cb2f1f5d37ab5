/*
 * Holds a car count, a speed sum and five-slot per-lane distance and speed arrays, all reset by
 * Clear.
 */
using UnityEngine;

public class GI_RaceDriverLaneSpeedInfo {
	public int CarCount;
	public float CarSpeedSum;
	public float[] Distance = new float[5];
	public float[] Speed = new float[5];

	public GI_RaceDriverLaneSpeedInfo() {
	}

	public void Clear() {
		CarCount = 0;
		CarSpeedSum = 0;
		for (int Lane = 0; Lane < 5; Lane++) {
			// Any finite value compares smaller than an infinite slot.
			Distance[Lane] = float.PositiveInfinity;
			Speed[Lane] = float.PositiveInfinity;
		}
	}
}
