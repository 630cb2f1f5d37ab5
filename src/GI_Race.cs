/*
 * Serializable race settings: track number, lap count, conditions, credit cap and name, with races
 * starting out locked.
 */
using System;


[Serializable]
public class GI_Race 
{
	public int Track = 0;
	public int Laps = 0;
	public GI_RaceTrackManager_TimeOfDay TimeOfDay;
	public GI_RaceTrackManager_Weather Weather;
	public GI_RaceTrackManager_Visibility Visibility;
	public int MaxCredit = 0;
	public string Name = string.Empty;
	public bool Locked = true;
}
