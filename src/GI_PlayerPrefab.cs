/*
 * Serializable pairing of a player prefab with its name and description.
 */
using UnityEngine;
using System;

[Serializable]
public class GI_PlayerPrefab 
{
	public GameObject Prefab;
	public string Name = string.Empty;
	public string Description = string.Empty;
}
