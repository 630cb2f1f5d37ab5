/*
 * Serializable track description with display text, scene name and object, length, images, best
 * qualifying time and required credit, with its strings defaulting to empty.
 */
using UnityEngine;
using System;

[Serializable]
public class GI_Track 
{
	public string DisplayName = string.Empty;
	public string Location = string.Empty;
	public string Description = string.Empty;
	public string SceneName = string.Empty;
	public UnityEngine.Object Scene;
	public float Length = 0;
	public Texture2D Image;
	public Texture2D ChallengeImage;
	public float BestQualifyingTime = 0;
	public int RequiredCredit = 0;
}
