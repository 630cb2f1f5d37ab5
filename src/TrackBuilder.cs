/*
 * Builds an endless road by chaining track tile prefabs end to end ahead of the player car and
 * recycling tiles that fall behind. It also drives the race HUD and the pause, repair and nitro
 * menus. Start spawns the selected car and hands it the UI widgets and back-references it needs.
 * Each Update then refreshes the HUD, appends at most one tile while the newest tile is within
 * MaxDistanceInMeters of the car, and recycles at most one trailing tile. Tiles are keyed by a
 * running index starting at 1; the car's UpdateTrackTileIndex reports that index back as
 * TrackTileIndex, and TrafficBuilder tags spawned traffic with it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


/// <summary>
/// One lane of a tile. Positions[0] is where TrafficBuilder spawns objects and where
/// GetNextLinePosition continues on the following tile.
/// </summary>
[Serializable]
public class TrackLine
{
	public List<Transform> Positions;
}


/// <summary>
/// Per-tile data. TileIndex and TileType are written when the tile is placed: TileIndex is its key
/// in Tiles, and TileType is its prefab index, which also serves as its pool key.
/// </summary>
public class TrackTileSettings : MonoBehaviour
{
	public List<TrackLine> Lines;
	[HideInInspector]
	public int TileIndex;
	[HideInInspector]
	public int TileType;
	
	/// <summary>
	/// TrafficBuilder uses this lane count when the environment's ObstaclesDensity is not below the
	/// tile's lane count, and AddObstacles skips the tile entirely when it is 0.
	/// </summary>
	public int TrafficDensity = 2;
}



public class TrackBuilder : MonoBehaviour
{

	public Transform PlayerCarPosition;
	public float MaxDistanceInMeters = 200f;
	public float MaxForwardfTiles = 10f;
	/// <summary>
	/// A tile is recycled once the player's tile index exceeds its key by more than this.
	/// </summary>
	public float MaxBackwordTiles = 2f;
	public GUITexture GasPedal;
	public GUITexture BrakePedal;
	public GUITexture HandBrake;
	public Image SpeedoMeter;
	public Image RpmCircle;
	public Text SpeedText;

	public Text DistanceText;
	public Text TimeText;

	public Image DamageBar;
	public Image DamageCircle;
	public GameObject WrongWayObj;
	public GameObject PauseMenu;
	public GameObject RepairMenu;
	public GameObject ResumeMenu;
	public GameObject RaceEndPanel;

	public CloseOvertakeShowCR CloseOvertakeCR;

	
	public TrafficBuilder TrafficBuilderRef;
	
	
	public GameObject StartingGrid;
	public GameObject StartingWall;

	public List<GameObject> TrackTilesPrefab;

	public Overtake_CameraManager CamManager;
	public Skidmarks SkidMarksObj;
	public GameObject DustParticleEffect;
	public GameObject SparkeParticleEffect;

	public GameObject NitroPanel;
	public Image NitroBar;

	private int LastCarIndex = 1;
	/// <summary>
	/// Key of the oldest live tile; it starts at 1 because the first tile appended gets key 1.
	/// </summary>
	private int LastIndex = 1;
	/// <summary>
	/// Live tiles keyed by running index. Keys stay a contiguous range LastIndex..CurrentIndex,
	/// since tiles are added only at the front and removed only at the back, one at a time.
	/// </summary>
	private Dictionary<int,GameObject> Tiles = new Dictionary<int, GameObject>();
	private UpdateTrackTileIndex PlayerTrack;
	private GameObject CarObj;
	private Vector3 playerCarLastPosition;
	private Speedometer playerSpeedoMeter;
	private Overtake_GameManager gameManager;
	private int CurrentIndex;
	private ObjectPoolManager objPool;
	private float totalDistance;
	private float totalTime;
	private Transform Connector_A; 
	private int prefebIndex;
	private GameObject newTile;
	private GameObject oldTile;
	private TrackTileSettings tileSettings;
	private float distacneToplayer;
	private Nitro playCarNitro;
	private WrongWayIndicator wrongWay;
	[HideInInspector]
	public UnlockAchievements unlockAch;
	/// <summary>
	/// Set in Awake so other components can reach the builder from their Start onward.
	/// </summary>
	[HideInInspector]
	public static TrackBuilder Instance;

	/// <summary>
	/// Settings of the tile the player reports being on. If that key is not live it falls back to
	/// key 1, and it returns null while no tiles exist.
	/// </summary>
	public TrackTileSettings PlayerTrackTileSettings 
	{
		get
		{

			if(Tiles.ContainsKey(PlayerTrack.TrackTileIndex))
			{
				return Tiles[PlayerTrack.TrackTileIndex].GetComponent<TrackTileSettings>();
			}
			else if(Tiles.Count > 0)
			{
				return Tiles[1].GetComponent<TrackTileSettings>();
			}
			
			return null;
		}

	}


	public float GetDistanceToPlayerCar(Transform fromPosition)
	{
		return Vector3.Distance(fromPosition.position, CarObj.transform.position);
	}
	
	
	
	/// <summary>
	/// Returns fromPosition minus the car position, an unnormalized vector pointing from the car
	/// toward fromPosition.
	/// </summary>
	public Vector3 GetDirectionTowardsPlayerCar(Transform fromPosition)
	{
		return fromPosition.position - CarObj.transform.position;
	}



	/// <summary>
	/// Returns waypoint 0 of the same lane on the tile after tileIndex and resets the index to 0.
	/// If that tile does not exist yet, the index is left unchanged and Vector3.zero is returned.
	/// </summary>
	public Vector3 GetNextLinePosition(int tileIndex, int lineIndex, int positionIndex, out int newPositionIndex)
	{

		if(Tiles.ContainsKey(tileIndex+1))
		{
			newPositionIndex = 0;
			return Tiles[tileIndex+1].GetComponent<TrackTileSettings>().Lines[lineIndex].Positions[0].position;
		}

		newPositionIndex = positionIndex;
		return Vector3.zero;

	}


	public float PlayerCarSpeedInKMh()
	{
		return playerSpeedoMeter.SpeedInKMh;
	}


	private void Awake()
	{
		Instance = this;
	}


	void Start()
	{

		gameManager = Overtake_GameManager.GetInstance();

		gameManager.TotalDistance = gameManager.TotalTime = 0.0f;
		this.totalDistance = this.totalTime = 0.0f;


		if (gameManager != null) 
		{
			CarObj = Instantiate(gameManager.Cars[gameManager.SelectedCarIndex].PlayerCarPrefeb,
			                     	new Vector3(PlayerCarPosition.transform.position.x, PlayerCarPosition.transform.position.y - gameManager.Cars[gameManager.SelectedCarIndex].Yoffset,PlayerCarPosition.transform.position.z),
			                     	PlayerCarPosition.rotation) as GameObject;

			gameManager.Cars[gameManager.SelectedCarIndex].ResetMaterial();
			gameManager.Cars[gameManager.SelectedCarIndex].ApplyBodyColor(CarObj);
			gameManager.Cars[gameManager.SelectedCarIndex].ApplyEnginePowerAddOn(CarObj);
			gameManager.Cars[gameManager.SelectedCarIndex].AppplySteeringSensitivity(CarObj);

			GI_RaceDriverController control = CarObj.GetComponent<GI_RaceDriverController>();

			control.ThrottleButton.texture = GasPedal;
			control.BrakeButton.texture = BrakePedal;
			control.HandBrakeButton.texture = HandBrake;
			control.trackBulderRef = this;
			
			playerSpeedoMeter = CarObj.GetComponent<Speedometer>();
			playerSpeedoMeter.InnerCircle = SpeedoMeter;
			playerSpeedoMeter.SpeedValue = SpeedText;
			playerSpeedoMeter.RpmCircle = RpmCircle;
			
			
			PlayerTrack = CarObj.GetComponent<UpdateTrackTileIndex>();
			PlayerTrack.TrackManager = this;

			
			TrafficBuilderRef.PlayerTrackRef = PlayerTrack;



			CamManager.SetTarget(CarObj);


			CarDynamics carDynamics = CarObj.GetComponent<CarDynamics>();
			carDynamics.skidmarks = SkidMarksObj;

			Overtake_PlayerCarDamage playerCarDamage = CarObj.GetComponent<Overtake_PlayerCarDamage>();
			playerCarDamage.DustParticleEffect = DustParticleEffect;
			playerCarDamage.SparkeParticleEffect = SparkeParticleEffect;
			playerCarDamage.DamageBar = DamageBar;
			playerCarDamage.DamageCircle = DamageCircle;
			playerCarDamage.TrackbuilderRef = this;


			wrongWay = CarObj.GetComponent<WrongWayIndicator>();

			if(wrongWay != null)
			{
				wrongWay.trackBulderRef = this;
				wrongWay.WrongWayImage = WrongWayObj;
			}


			playCarNitro = CarObj.GetComponent<Nitro>();
			if(playCarNitro)
			{
				playCarNitro.NitroBar = NitroBar;

				if(!gameManager.Profile.IsNitroAvailable())
				{
					DisableNitro();
				}
			}
			else
			{
				NitroPanel.SetActive(false);
			}

		}


		// One pool slot per tile prefab, keyed by prefab index.
		objPool = new ObjectPoolManager(this.TrackTilesPrefab.Count);

		unlockAch = new UnlockAchievements();
		unlockAch.Init();
		
	}

	void Update()
	{

		UpdateHUD();

		// With no tiles yet the distance counts as 0, which forces the first tile to be placed on
		// the first frame.
		if(this.Tiles.Count == 0)
			distacneToplayer = 0;
		else
			distacneToplayer = GetDistanceToPlayerCar(this.Tiles[this.CurrentIndex].transform);

		if(distacneToplayer  < this.MaxDistanceInMeters)
		{

			
			CurrentIndex++;

			// Each tile attaches at the previous tile's _RoadConnector_A; the first one attaches
			// to the starting grid's connector.
			if(this.Tiles.Count == 0)
				Connector_A =  StartingGrid.transform.Find("_RoadConnector_A");
			else
				Connector_A = this.Tiles[CurrentIndex-1].transform.Find("_RoadConnector_A");


			// Integer Random.Range excludes its upper bound, so start 2 and end 5 yield 2, 3 or 4.
			prefebIndex = UnityEngine.Random.Range(EnvironmentManager.Instance.Current.StartTrackPrefebIndex, EnvironmentManager.Instance.Current.EndTrackPrefebIndex);

			newTile = objPool.GetFreeObject(prefebIndex);

			if(newTile == null)
			{
				newTile = Instantiate(this.TrackTilesPrefab[prefebIndex], Connector_A.position, Connector_A.rotation) as GameObject;
			}
			else
			{
				newTile.transform.position = Connector_A.transform.position;
				newTile.transform.rotation = Connector_A.transform.rotation;
			}

			
			tileSettings = newTile.GetComponent<TrackTileSettings>();
			tileSettings.TileIndex = CurrentIndex;
			tileSettings.TileType = prefebIndex;


			this.Tiles.Add(CurrentIndex, newTile);

		

			// Tiles 1 and 2 get no traffic or road blocks, which leaves the road just past the
			// starting grid empty.
			if(TrafficBuilderRef != null && CurrentIndex > 2)
			{
				TrafficBuilderRef.AddObstacles(tileSettings);
			}


		}

		// With MaxBackwordTiles 2, a player on tile 4 with LastIndex 1 gives 4 - 1 = 3 > 2, so
		// tile 1 is pooled and LastIndex becomes 2.
		if(PlayerTrack.TrackTileIndex - this.LastIndex > this.MaxBackwordTiles && Tiles.ContainsKey(LastIndex))
		{
			
			oldTile = Tiles[this.LastIndex];
			Tiles.Remove(this.LastIndex);

			tileSettings = oldTile.GetComponent<TrackTileSettings>();
			objPool.AddObject(oldTile, tileSettings.TileType);

			this.LastIndex++;


			// The wall moves to the recycled tile's front connector, where the oldest remaining
			// tile begins, closing the road behind the player.
			if(this.StartingWall != null)
			{
				Connector_A = oldTile.transform.Find("_RoadConnector_A");

				StartingWall.transform.position = Connector_A.position;
				StartingWall.transform.rotation = Connector_A.rotation;
			}
		}

	}


	private void UpdateHUD()
	{

		totalDistance = Vector3.Distance(this.PlayerCarPosition.position, CarObj.transform.position);

		if(gameManager != null)
		{
			if(gameManager.TotalDistance > totalDistance + 1f && (wrongWay == null || !wrongWay.IsHeadingWrongWay))
			{
				totalDistance = gameManager.TotalDistance +  Vector3.Distance(playerCarLastPosition, CarObj.transform.position);
			}



			gameManager.TotalDistance = totalDistance;
			gameManager.TotalTime = totalTime;
			this.playerCarLastPosition = CarObj.transform.position;

			// The XP term adds average speed in m/s times distance in km times 2. For example,
			// 2000 m in 100 s gives 20 * 2 * 2 = 80. The term is 0 before any time has passed.
			unlockAch.Update(gameManager.Profile.XP + (gameManager.TotalTime > 0 ? (gameManager.TotalDistance/gameManager.TotalTime)*(totalDistance/(1000f))*2f : 0),
			                 gameManager.Profile.TotalDistance + (gameManager.TotalDistance/1000f),
			                 gameManager.MaxSpeed,
			                 gameManager.Profile.TotalOvertakes + gameManager.Overtakes);
		}

		// Time.deltaTime is scaled, so the clock stops while timeScale is 0 in the pause and
		// repair menus.
		totalTime += Time.deltaTime;

		if(totalTime >= 60f)
		{
			TimeText.text = (totalTime/60f).ToString("0.0 min");
		}
		else
		{
			TimeText.text = totalTime.ToString("0 sec");
		}

		if(totalDistance >= 1000f)
		{
			// The int cast drops fractional metres first, so 1534.7 m becomes 1.534 and shows as
			// 1.5 km.
			DistanceText.text = ((int)totalDistance / 1000f).ToString("0.0 km");
		}
		else
		{
			DistanceText.text = totalDistance.ToString("0 m");
		}
	}

	public void ChangeCamera()
	{
		CamManager.ChangeCamera();
	}

	/// <summary>
	/// Freezes scaled time and pauses audio; ResumeGame, MainMenu, RestartRace and EndRace each
	/// restore both.
	/// </summary>
	public void PauseGame()
	{
		Time.timeScale = 0f;
		AudioListener.pause = true;
		PauseMenu.SetActive(true);
	}


	public void ResumeGame()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		PauseMenu.SetActive(false);
		ResumeMenu.SetActive(false);
	}


	public void MainMenu()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		gameManager.ShowMainMenu(true);
	}


	public void RestartRace()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		gameManager.StartRacing();
	}


	/// <summary>
	/// Spends one nitro charge and saves the profile at once, unless nitro is unlimited. Does
	/// nothing without a Nitro component on the car.
	/// </summary>
	public void EnableNitro()
	{

		if(playCarNitro)
		{
			playCarNitro.IsNitroEnabled = true;

			if(!gameManager.Profile.IsUnlimitedNitroEnable)
			{
				gameManager.Profile.AvailableNitro--;
				gameManager.Profile.Save();
			}

		}
		
	}


	public void DisableNitro()
	{
		if(NitroPanel != null)
		{
			NitroPanel.SetActive(false);
		}
		
		if(playCarNitro != null)
		{
			playCarNitro.enabled = false;
		}
		
	}


	public void ShowCloseOvertakeCR()
	{
		if(this.CloseOvertakeCR != null)
			this.CloseOvertakeCR.ShowCR();
	}


	/// <summary>
	/// This pause is left through WatchAndRepair followed by ResumeGame, or through EndRace.
	/// </summary>
	public void ShowRapairMenu()
	{
		Time.timeScale = 0f;
		AudioListener.pause = true;
		RepairMenu.SetActive(true);
	}


	/// <summary>
	/// Stops the car and clears its damage and both damage widgets; the car's position is left as
	/// it is.
	/// </summary>
	public void ResetCarAndDamage()
	{
		CarObj.GetComponent<Rigidbody>().velocity = Vector3.zero;
		CarObj.GetComponent<Overtake_PlayerCarDamage>().Damaged = 0f;

		DamageBar.fillAmount = 0f;
		DamageCircle.fillAmount = 0f;
	}

	public void EndRace()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		RepairMenu.SetActive(false);
		RaceEndPanel.SetActive(true);
		gameManager.EndRacing();
	}


	/// <summary>
	/// On a successful ad, the repair menu is swapped for the resume menu; time stays frozen until
	/// ResumeGame.
	/// </summary>
	public void WatchAndRepair()
	{
		gameManager.AdsManager.ShowVideoAd((success) =>
		                                   
		                                   {
			if(!success)
				return;
			RepairMenu.SetActive(false);
			ResumeMenu.SetActive(true);
			ResetCarAndDamage();
		});
	}


               
}
