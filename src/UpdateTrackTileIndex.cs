/*
 * Keeps the car's track tile index and type in step with the TrackTileSettings of triggers it
 * enters. For a car with Overtake_PlayerCarDamage, it also ends the race on WrongSideOfTrack
 * triggers and counts close overtakes through Dangerous triggers.
 */
using UnityEngine;

public class UpdateTrackTileIndex : MonoBehaviour 
{
    public int TrackTileIndex = 1;

    [HideInInspector]
    public int TrackTileType;
    [HideInInspector]
    public int VehicleType;

    [HideInInspector]
    public TrackBuilder TrackManager;
    
    private TrackTileSettings objSettings;
    private GameObject lastObject;
    private Overtake_PlayerCarDamage playerCar;
    private int closeOvertakeStarted;
    
    void Start()
    {
        playerCar = gameObject.GetComponent<Overtake_PlayerCarDamage>();
    }

    void Update()
    {
      
    }



    void OnTriggerEnter(Collider collider)
    {
        // Repeated enters from the same collider are ignored until a different one is entered.
        if (lastObject != collider.gameObject)
        {


            if (collider.gameObject.tag == "WrongSideOfTrack" && playerCar != null)
            {
                TrackManager.EndRace();
                return;
            }
            if (collider.gameObject.tag == "Dangerous" && playerCar != null)
            {
                closeOvertakeStarted++;
            }
            lastObject = collider.gameObject;
            // Triggers without TrackTileSettings in a parent leave the tile index and type
            // unchanged.
            objSettings = collider.gameObject.GetComponentInParent<TrackTileSettings>();

            if (objSettings != null)
            {
                TrackTileIndex = objSettings.TileIndex;
                TrackTileType = objSettings.TileType;
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // Each exit from a Dangerous trigger after a counted enter adds one overtake and calls
        // ShowCloseOvertakeCR.
        if (closeOvertakeStarted > 0 && collider.gameObject.tag == "Dangerous")
        {
            closeOvertakeStarted--;


            Overtake_GameManager.GetInstance().Overtakes++;
            if (TrackManager != null)
            {
                TrackManager.ShowCloseOvertakeCR();
            }
        }
    }
}
