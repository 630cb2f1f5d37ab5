/*
 * Serializable data for one track: its display name, lock flags, the credit needed to unlock it
 * and the scene to load.
 */
using UnityEngine;
[System.Serializable]
public class Overtak_TrackInfo 
{
	public string TrackName;
	public bool IsLocked;
	public bool IsProOnly;
	public float RequiredCredit;
	public string SceneName;
}
