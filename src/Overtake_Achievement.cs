using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AchievementsManager
{
	public List<Overtake_Achievement>XPAchievements;
	public List<Overtake_Achievement>DistanceAchievements;
	public List<Overtake_Achievement>OvertakesAchievements;
	public List<Overtake_Achievement>SpeedAchievements;

	public Overtake_Achievement DefaultAchievement;
	/// <summary>
	/// The GetCurrent methods share this field as their loop counter. The GetNext methods use a
	/// local instead.
	/// </summary>
	private int i;
	#region Public Methods
	/// <summary>
	/// Gets the current XP achievement for the player.
	/// </summary>
	/// <returns>The current XP achievement.</returns>
	/// <param name="currentPoints">Current points.</param>
	public Overtake_Achievement GetCurrentXPAchievement(float currentPoints)
	{
		// Exactly zero points always maps to the default tier, whatever the first tier requires.
		if(currentPoints == 0)
		{
			return DefaultAchievement;
		}
		
		// Finds the tier whose band runs from its own RequiredPoints up to, but not including, the
		// next tier's. With tiers at 100, 500 and 2000, a value of 700 returns the 500 tier.
		for(i=0; i<XPAchievements.Count-1;i++)
		{
			if(currentPoints >= XPAchievements[i].RequiredPoints && 
			   currentPoints < XPAchievements[i+1].RequiredPoints)
			{
				return XPAchievements[i];
			}
		}
		
		// At or above the last threshold, the top tier is returned. An empty list throws here.
		if(currentPoints >= XPAchievements[XPAchievements.Count-1].RequiredPoints)
		{
			return XPAchievements[XPAchievements.Count-1];
		}
		
		// Values below the first threshold, including negative values, fall back to the default
		// tier.
		return DefaultAchievement;
	}


	/// <summary>
	/// Gets the next XP achievement that will be unlocked 
	/// after current.
	/// </summary>
	/// <returns>The next XP achievement.</returns>
	/// <param name="current">Current.</param>
	public Overtake_Achievement GetNextXPAchievement(Overtake_Achievement current)
	{
		// Tiers are matched by reference, so the argument must be an object taken from this
		// manager.
		if(current == (DefaultAchievement))
		{
			return XPAchievements[0];
		}
		
		// The loop stops one short of the end. The top tier, or an object not in the list, comes
		// back unchanged, which means there is nothing further to unlock.
		for(int i=0;i<XPAchievements.Count-1;i++)
		{
			if(current == (XPAchievements[i]))
			{
				return XPAchievements[i+1];
			}
		}
		
		return current;
	}

	/// <summary>
	/// Gets the current distance achievement for the player.
	/// </summary>
	/// <returns>The current distance achievement.</returns>
	/// <param name="currentPoints">Current points.</param>
	public Overtake_Achievement GetCurrentDistanceAchievement(float currentPoints)
	{
		// Same banding rules as GetCurrentXPAchievement, applied to DistanceAchievements.
		if(currentPoints == 0)
		{
			return DefaultAchievement;
		}
		
		for(i=0; i<DistanceAchievements.Count-1;i++)
		{
			if(currentPoints >= DistanceAchievements[i].RequiredPoints && 
			   currentPoints < DistanceAchievements[i+1].RequiredPoints)
			{
				return DistanceAchievements[i];
			}
		}
		
		if(currentPoints >= DistanceAchievements[DistanceAchievements.Count-1].RequiredPoints)
		{
			return DistanceAchievements[DistanceAchievements.Count-1];
		}
		
		return DefaultAchievement;
	}

	/// <summary>
	/// Gets the next distance achievement that will be unlocked 
	/// after current.
	/// </summary>
	/// <returns>The next distance achievement.</returns>
	/// <param name="current">Current.</param>
	public Overtake_Achievement GetNextDistanceAchievement(Overtake_Achievement current)
	{
		// Same stepping rules as GetNextXPAchievement, applied to DistanceAchievements.
		if(current == (DefaultAchievement))
		{
			return DistanceAchievements[0];
		}
		
		for(int i=0;i<DistanceAchievements.Count-1;i++)
		{
			if(current == (DistanceAchievements[i]))
			{
				return DistanceAchievements[i+1];
			}
		}
		
		return current;
	}


	/// <summary>
	/// Gets the current overtakes achievement for the player.
	/// </summary>
	/// <returns>The current overtakes achievement.</returns>
	/// <param name="currentPoints">Current points.</param>
	public Overtake_Achievement GetCurrentOvertakesAchievement(float currentPoints)
	{
		// Same banding rules as GetCurrentXPAchievement, applied to OvertakesAchievements.
		if(currentPoints == 0)
		{
			return DefaultAchievement;
		}
		
		for(i=0; i<OvertakesAchievements.Count-1;i++)
		{
			if(currentPoints >= OvertakesAchievements[i].RequiredPoints && 
			   currentPoints < OvertakesAchievements[i+1].RequiredPoints)
			{
				return OvertakesAchievements[i];
			}
		}
		
		if(currentPoints >= OvertakesAchievements[OvertakesAchievements.Count-1].RequiredPoints)
		{
			return OvertakesAchievements[OvertakesAchievements.Count-1];
		}
		
		return DefaultAchievement;
	}

	/// <summary>
	/// Gets the next overtakes achievement that will be unlocked 
	/// after current.
	/// </summary>
	/// <returns>The next overtakes achievement.</returns>
	/// <param name="current">Current.</param>
	public Overtake_Achievement GetNextOvertakesAchievement(Overtake_Achievement current)
	{
		// Same stepping rules as GetNextXPAchievement, applied to OvertakesAchievements.
		if(current == (DefaultAchievement))
		{
			return OvertakesAchievements[0];
		}
		
		for(int i=0;i<OvertakesAchievements.Count-1;i++)
		{
			if(current == (OvertakesAchievements[i]))
			{
				return OvertakesAchievements[i+1];
			}
		}
		
		return current;
	}

	/// <summary>
	/// Gets the current speed achievement for the player.
	/// </summary>
	/// <returns>The current speed achievement.</returns>
	/// <param name="currentPoints">Current points.</param>
	public Overtake_Achievement GetCurrentSpeedAchievement(float currentPoints)
	{
		// Same banding rules as GetCurrentXPAchievement, applied to SpeedAchievements.
		if(currentPoints == 0)
		{
			return DefaultAchievement;
		}
		
		for(i=0; i<SpeedAchievements.Count-1;i++)
		{
			if(currentPoints >= SpeedAchievements[i].RequiredPoints && 
			   currentPoints < SpeedAchievements[i+1].RequiredPoints)
			{
				return SpeedAchievements[i];
			}
		}
		
		if(currentPoints >= SpeedAchievements[SpeedAchievements.Count-1].RequiredPoints)
		{
			return SpeedAchievements[SpeedAchievements.Count-1];
		}
		
		return DefaultAchievement;
	}

	/// <summary>
	/// Gets the next speed achievement that will be unlocked 
	/// after current.
	/// </summary>
	/// <returns>The next speed achievement.</returns>
	/// <param name="current">Current.</param>
	public Overtake_Achievement GetNextSpeedAchievement(Overtake_Achievement current)
	{
		// Same stepping rules as GetNextXPAchievement, applied to SpeedAchievements.
		if(current == (DefaultAchievement))
		{
			return SpeedAchievements[0];
		}
		
		for(int i=0;i<SpeedAchievements.Count-1;i++)
		{
			if(current == (SpeedAchievements[i]))
			{
				return SpeedAchievements[i+1];
			}
		}
		
		return current;
	}
	#endregion
}

[System.Serializable]
public class Overtake_Achievement
{
	public string Name;
	/// <summary>
	/// The lowest point value that still belongs to this tier.
	/// </summary>
	public float RequiredPoints;
	public string GGSId;
}
