/*
 * Serializable settings for one named clip: volume, distance and looping.
 */
using System;
using UnityEngine;

[Serializable]
public class GI_SoundData {
	
	public string Name;
	
	public AudioClip Audio;
	
	public float Volume;
	
	public float Distance;
	
	public bool Loop = true;
}
