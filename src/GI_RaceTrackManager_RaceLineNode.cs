using UnityEngine;
using System;


[System.Serializable]
public class GI_RaceTrackManager_RaceLineNode
{
	public float T;
	public Vector3 Position;
	//how fast the AI would be trying to drive
	public float Speed;
	


	public GI_RaceTrackManager_RaceLineNode()
	{
		T=0.5f;
		Position=Vector3.zero;
		Speed =100;
	}

	public float GetProcessedSpeed()
	{
		// Scaled by the manager's TrackPerformanceFactor when one exists; Speed 100 at factor 0.8
		// gives 80.
		if(GI_RaceTrackManager.Instance)
		{
			return Speed*GI_RaceTrackManager.Instance.TrackPerformanceFactor;
		}

		return Speed;
	}

}//end of GI_RaceTrackManager_RaceLineNode
