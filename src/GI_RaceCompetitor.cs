/*
 * Serializable per-competitor record of times, skill, finishing position and points at race,
 * tournament and season level, plus retired and player flags.
 */
using UnityEngine;
using System;

[Serializable]
public class GI_RaceCompetitor 
{
	public string Name;
	public float TotalTime;
	public GameObject Prefab;
	public int Skill;
	public float QualifyingTime;
	public float FastestLap;
	public int FinalPosition;
	public int SeasonPoints = 0;
	public int TournamentPoints = 0;
	public int RacePoints = 0;
	public int RaceBonusPoints = 0;
	public bool Retired = false;
	public bool IsPlayer = false;
	public int ID = 0;
}
