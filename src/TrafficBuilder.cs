/*
 * Places NPC traffic or static road blocks on new track tiles and returns them to a shared object
 * pool when their tile, or the object itself, is removed. TrackBuilder calls AddObstacles for each
 * tile, which picks AddTraffic or AddRoadBlocks from the environment's ObstacleMode and leaves one
 * tile blank after every mode change. Both spawners draw lanes from randomeNumber and prefab kinds
 * from randomeVehicleType, and spawn one object at waypoint 0 of each chosen lane. Each spawned
 * object is tagged through UpdateTrackTileIndex with its pool key and tile. Vehicles use pool keys
 * 0 to VehiclePrefabs.Count - 1, and obstacle keys follow them.
 */
using UnityEngine;
using System.Collections.Generic;


public class TrafficBuilder : MonoBehaviour 
{

	public UpdateTrackTileIndex PlayerTrackRef;
	public LayerMask LayerForRayCast;
	public LayerMask LayerForRayCast2;
	/// <summary>
	/// In two-way mode, true reverses the lanes above the middle lane index and false reverses the
	/// lanes at or below it.
	/// </summary>
	public bool IsLastLaneForOtherWay = true;
	public bool SteeringEnabled;
	/// <summary>
	/// Caps the entries in Vehicles only; road blocks are not counted.
	/// </summary>
	public int MaxAllowCars = 12;
	public float EnableTrafficAtDistance = 150f;

	public float DisableTrafficAtDistance = 80f;
	
	public List<GameObject> VehiclePrefabs = new List<GameObject>();
	public List<GameObject> ObstaclesPrefebs = new List<GameObject>();
	
	private List<GameObject> Vehicles = new List<GameObject>();
	private List<GameObject> Obstacles = new List<GameObject>();
	
	private TrafficDirections TrafficDirection;
	
	/// <summary>
	/// Starts at the enum's default value, so a first mode other than that default also begins a
	/// transition.
	/// </summary>
	private ObstacleModes lastMode;
	private int blankTracks;
	private bool isInTransition;
	
	private List<int> removedIndex = new List<int>();
	private ObjectPoolManager objPool;
	
	private UniqueRandomNumber randomeNumber;
	private UniqueRandomNumber randomeVehicleType;
	
	/// <summary>
	/// Scratch state shared by the spawn and removal methods and overwritten on each call.
	/// </summary>
	private int iCounter;
	private int vCounter;
	private int hCounter;
	
	private int vCapacity;
	private int hCapacity;
	
	private int lineCounter;
	private int positionCounter;
	private int vehicleType;
	private Quaternion rotation;
	private UpdateTrackTileIndex updateTrackTile;
	private TrafficController trafficController;
	private ObstacleController obstacleController;
	private destruction destructionRef;
	private GameObject vehicleObj;
	private TrafficDirections direction;
	void Start()
	{

		// One pool slot per vehicle prefab, followed by one per obstacle prefab.
		objPool = new ObjectPoolManager(this.VehiclePrefabs.Count + this.ObstaclesPrefebs.Count);
		randomeNumber = new UniqueRandomNumber();
		randomeVehicleType = new UniqueRandomNumber();
	

		
		if(Overtake_GameManager.GetInstance() != null)
			TrafficDirection = Overtake_GameManager.GetInstance().GameMode;
		

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	public void AddTraffic(TrackTileSettings trackTile)
	{

		if(this.Vehicles.Count >= MaxAllowCars)
			return;


		randomeNumber.Clear();


		if(trackTile.Lines.Count == 0)
			return;

		
		// Lanes to fill are the environment's ObstaclesDensity when it is below the lane count,
		// otherwise the tile's TrafficDensity. For example, density 2 on a 4-lane tile fills 2
		// lanes.
		if(EnvironmentManager.Instance.Current.ObstaclesDensity < trackTile.Lines.Count)
			hCapacity = EnvironmentManager.Instance.Current.ObstaclesDensity;
		else
			hCapacity = trackTile.TrafficDensity;

		vCapacity = 1;
		
		
		vCounter = hCounter = 0;
		
		
		randomeNumber.max = trackTile.Lines.Count;
		
		
		
		// The cap is rechecked before each lane, so a tile can get fewer vehicles than hCapacity.
		while(hCounter < hCapacity && this.Vehicles.Count < MaxAllowCars)
		{
			vCounter = 0;
			randomeVehicleType.Clear();
			randomeVehicleType.min = 0;
			randomeVehicleType.max = VehiclePrefabs.Count;
			
			lineCounter = randomeNumber.GenerateNexNumber(); 
			
			
			while(vCounter < vCapacity)
			{
				
				positionCounter = 0;
				
				rotation = trackTile.Lines[lineCounter].Positions[positionCounter].rotation;
				
				
				// With 4 lanes the middle index is (4 - 1) / 2 = 1. IsLastLaneForOtherWay true
				// reverses lanes 2 and 3, and false reverses lanes 0 and 1. WrongWay mode reverses
				// every lane. Reversed vehicles are turned 180° about Y.
				if(TrafficDirection == TrafficDirections.WrongWay ||
				   (TrafficDirection == TrafficDirections.TwoWay && lineCounter <= (trackTile.Lines.Count -1)/2 && !IsLastLaneForOtherWay) ||
				   (TrafficDirection == TrafficDirections.TwoWay && lineCounter > (trackTile.Lines.Count -1)/2 && IsLastLaneForOtherWay)
				   )
				{
					rotation *= Quaternion.Euler(0, 180, 0);
					direction = TrafficDirections.WrongWay;
				}
				else
					direction = TrafficDirections.OneWay;
				
				
				
				vehicleType = randomeVehicleType.GenerateNexNumber();
				vehicleObj = objPool.GetFreeObject(vehicleType);
				
				
				// Objects returned by this class's removers were deactivated, so a pooled one is
				// moved and re-enabled; a new instance is created already placed.
				if(vehicleObj != null)
				{
					vehicleObj.transform.position = trackTile.Lines[lineCounter].Positions[positionCounter].position;
					vehicleObj.transform.rotation = rotation;
					vehicleObj.SetActive(true);
				}
				else
				{
					vehicleObj = Instantiate(this.VehiclePrefabs[vehicleType], trackTile.Lines[lineCounter].Positions[positionCounter].position, rotation) as GameObject;
				}
				
				
				trafficController = vehicleObj.GetComponent<TrafficController>();
				trafficController.PlayerTrackRef = this.PlayerTrackRef;
				trafficController.trafficMngr = this;
				
				
				trafficController.Direction = direction;
				trafficController.LineNumber = lineCounter;
				
				if(trafficController.YOffset != 0)
					vehicleObj.transform.position +=  new Vector3(0, trafficController.YOffset, 0);
				

				// The pool key and tile are stored on the object so RemoveTraffic can match it to
				// its tile and the removers return it to the right pool slot.
				updateTrackTile = vehicleObj.GetComponent<UpdateTrackTileIndex>();
				updateTrackTile.VehicleType = vehicleType;
				updateTrackTile.TrackTileIndex = trackTile.TileIndex;
				updateTrackTile.TrackTileType = trackTile.TileType;

				
				Vehicles.Add(vehicleObj);
				
				vCounter++;
				
			}
			
			
			hCounter++;
		}
		
		
		
	}

	
	
	
	public void AddObstacles(TrackTileSettings trackTile)
	{
		

		// Tiles skipped here do not count as the blank tile after a mode change.
		if(trackTile.Lines.Count == 0 || trackTile.TrafficDensity == 0)
			return;

		if(this.lastMode != EnvironmentManager.Instance.Current.ObstacleMode)
		{
			this.isInTransition = true;
			this.blankTracks = 0;
			this.lastMode = EnvironmentManager.Instance.Current.ObstacleMode;
		}


		// After a mode change the first eligible tile stays empty (blankTracks goes from 0 to 1),
		// and the next one ends the transition and spawns normally.
		if(isInTransition && blankTracks >= 1)
		{
			isInTransition = false;
		}
		else if(isInTransition)
		{
			blankTracks++;
			return;
		}


		if(EnvironmentManager.Instance.Current.ObstacleMode == ObstacleModes.NPCTraffic)
			AddTraffic(trackTile);
		else
			AddRoadBlocks(trackTile);
	}
	
	
	/// <summary>
	/// Uses the same lane rule as AddTraffic, but without the MaxAllowCars cap or the direction
	/// flip.
	/// </summary>
	public void AddRoadBlocks(TrackTileSettings trackTile)
	{
		
		
		
		randomeNumber.Clear();

		if(trackTile.Lines.Count == 0)
			return;
		
		
		if(EnvironmentManager.Instance.Current.ObstaclesDensity < trackTile.Lines.Count)
			hCapacity = EnvironmentManager.Instance.Current.ObstaclesDensity;
		else
			hCapacity = trackTile.TrafficDensity;

		vCapacity = 1;
		
		
		vCounter = hCounter = 0;
		
		
		randomeNumber.max = trackTile.Lines.Count;
		
		
		
		while(hCounter < hCapacity)
		{
			vCounter = 0;
			randomeVehicleType.Clear();
			randomeVehicleType.min = 0;
			randomeVehicleType.max = ObstaclesPrefebs.Count;
			
			lineCounter = randomeNumber.GenerateNexNumber();
			
			
			while(vCounter < vCapacity)
			{
				
				positionCounter = 0;
				
				rotation = trackTile.Lines[lineCounter].Positions[positionCounter].rotation;
				
				
				vehicleType = randomeVehicleType.GenerateNexNumber();
				// Obstacle pool keys are offset by VehiclePrefabs.Count; with 5 vehicle prefabs,
				// obstacle 2 uses key 7.
				vehicleObj = objPool.GetFreeObject(VehiclePrefabs.Count + vehicleType);
				
				
				if(vehicleObj != null)
				{
					vehicleObj.transform.position = trackTile.Lines[lineCounter].Positions[positionCounter].position;
					vehicleObj.transform.rotation = rotation;
					vehicleObj.SetActive(true);
				}
				else
				{
					Debug.LogWarning(vehicleType);
					Debug.LogWarning(ObstaclesPrefebs.Count);

					vehicleObj = Instantiate(this.ObstaclesPrefebs[vehicleType], trackTile.Lines[lineCounter].Positions[positionCounter].position, rotation) as GameObject;
				}
				
				
				// An object with a destruction component gets the references there; otherwise they
				// go to its ObstacleController.
				destructionRef = vehicleObj.GetComponent<destruction>();
				if(destructionRef != null)
				{
					destructionRef.PlayerTrackRef = this.PlayerTrackRef;
					destructionRef.trafficMngr = this;
				}
				else
				{
					obstacleController = vehicleObj.GetComponent<ObstacleController>();
					obstacleController.PlayerTrackRef = this.PlayerTrackRef;
					obstacleController.trafficMngr = this;
				}

				
				updateTrackTile = vehicleObj.GetComponent<UpdateTrackTileIndex>();
				updateTrackTile.VehicleType = VehiclePrefabs.Count + vehicleType;
				updateTrackTile.TrackTileIndex = trackTile.TileIndex;
				updateTrackTile.TrackTileType = trackTile.TileType;
				
				Obstacles.Add(vehicleObj);
				
				vCounter++;
				
			}
			
			
			hCounter++;
		}
		
		
		
	}
	
	
	/// <summary>
	/// Only Vehicles is scanned here, so road blocks on the tile are left in place.
	/// </summary>
	public void RemoveTraffic(TrackTileSettings trackTile)
	{
		
		removedIndex.Clear();
		
		iCounter = 0;
		
		for(; iCounter < this.Vehicles.Count; iCounter++)
		{
			
			updateTrackTile = this.Vehicles[iCounter].GetComponent<UpdateTrackTileIndex>();
			
			if(updateTrackTile == null)
				continue;
			
			if(updateTrackTile.TrackTileIndex == trackTile.TileIndex)
			{
				// No tile uses 0, since tile keys start at 1.
				updateTrackTile.TrackTileIndex = 0;
				this.Vehicles[iCounter].GetComponent<Rigidbody>().velocity = Vector3.zero;
				this.Vehicles[iCounter].SetActive(false);
				this.objPool.AddObject(this.Vehicles[iCounter], updateTrackTile.VehicleType);
				removedIndex.Add(iCounter);
			}
			
		}
		
		
		// Matched indices are collected in ascending order and removed from the last one first, so
		// earlier removals do not shift later ones. For example, [1, 3] removes index 3, then 1.
		iCounter = removedIndex.Count - 1;
		while(iCounter >= 0)
		{
			Vehicles.RemoveAt(removedIndex[iCounter]);
			iCounter--;
		}
		
		
	}
	
	
	public void RemoveVehicle(GameObject gameObj)
	{
		updateTrackTile = gameObj.GetComponent<UpdateTrackTileIndex>();
		
		if(updateTrackTile == null)
			return;
		
		gameObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
		
		
		// An object not in Vehicles, including one already removed by RemoveTraffic, is not pooled
		// again, though its velocity was still zeroed.
		if(!Vehicles.Remove(gameObj))
			return;
		
		
		objPool.AddObject(gameObj, updateTrackTile.VehicleType);
		gameObj.SetActive(false);
		
	}
	
	
	/// <summary>
	/// Same as RemoveVehicle, but checked against Obstacles and without resetting velocity.
	/// </summary>
	public void RemoveRoadBlock(GameObject gameObj)
	{
		updateTrackTile = gameObj.GetComponent<UpdateTrackTileIndex>();
		
		if(updateTrackTile == null)
			return;

		
		if(!Obstacles.Remove(gameObj))
			return;
		
		
		objPool.AddObject(gameObj, updateTrackTile.VehicleType);
		gameObj.SetActive(false);
	}
	
}
