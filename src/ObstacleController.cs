/*
 * Keeps an obstacle's rigidbody asleep until the player reaches its tile or the tile just before
 * it, then wakes it. Once the player is two or more tiles past, it puts the body back to sleep and
 * hands the object back to the traffic builder.
 */
using UnityEngine;
public class ObstacleController : MonoBehaviour 
{
	[HideInInspector]
	public UpdateTrackTileIndex PlayerTrackRef;

	[HideInInspector]
	public TrafficBuilder trafficMngr;
	//Private
	private UpdateTrackTileIndex trackRef;
	private Rigidbody rigidBody;

	private void Start()
	{
		trackRef = GetComponent<UpdateTrackTileIndex>();
		rigidBody = GetComponent<Rigidbody>();
		rigidBody.Sleep();
	}

	private void Update()
	{
		// Wakes the body when obstacle tile minus player tile is 0 or 1. Obstacle 12 and player 11
		// gives 1, so it wakes; player 14 gives 2 past, so the second branch removes it.
		if(trackRef.TrackTileIndex - PlayerTrackRef.TrackTileIndex >= 0 &&
		   (trackRef.TrackTileIndex - PlayerTrackRef.TrackTileIndex) < 2)
		{
			if(rigidBody.IsSleeping())
			{
				rigidBody.WakeUp();
			}
		}
		else if( PlayerTrackRef.TrackTileIndex - trackRef.TrackTileIndex  > 1 
			    && trafficMngr != null )
		{
			rigidBody.interpolation = RigidbodyInterpolation.None;
			rigidBody.Sleep();
			trafficMngr.RemoveRoadBlock(gameObject);
		}
	}
}
