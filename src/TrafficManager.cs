/*
 * Spawns traffic ahead of the player along GI_RaceTrackManager interfaces and destroys it once the
 * player is well past. It acts on each physics step where the player's interface number has
 * changed. First it clears vehicles tied to interfaces five behind. Then it advances
 * nextTrackInterfaceNum until the track distance ahead reaches MaxCoverDistance, filling each
 * newly reached section with vehicles spaced MaxVehicleLength apart. Each spawned object is
 * recorded in VehiclePool under its interface, which is how DisableVehicles finds it later.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TrafficVehicle
{
    public VehicleTypes VehicleType;
    public GameObject VehiclePrefeb;
}




[System.Serializable]
public class VehiclePoolItem
{
    public GameObject GameObj;

    public int RaceTrackInterfaceIndex;

    public bool IsEnabled;
}



[System.Serializable]
public class TrafficSettings
{

    public int VehiclePoolSize = 4;
    public float MaxCoverDistance = 10.0f;
    public float CoverDistanceInItration = 10.0f;
    public float MaxVehicleLength = 20.0f;
    public float MaxVehicleWidth = 5.0f;
}

public class TrafficManager : MonoBehaviour 
{
    public GameObject PlayerCar;
    public TrafficSettings TrafficSetting;

    public List<TrafficVehicle> TrafficVehicles;


    /// <summary>
    /// One list per TrafficVehicles entry, created in Start only when PlayerCar is set; spawning
    /// fills only index 0.
    /// </summary>
    public List<VehiclePoolItem>[] VehiclePool;

    
    GI_RaceDriverController playerController;
    GI_RaceTrackManager trackManager;

    int counter;
    int counter1;
    /// <summary>
    /// Last player interface handled; -1 makes the first step run. nextTrackInterfaceNum is the
    /// furthest interface already filled and only increases.
    /// </summary>
    int currentTrackInterfaceNum = -1;
    int nextTrackInterfaceNum      = 1;

    GI_RaceTrackManager_TrackInterface tinterface;

	// Use this for initialization
	void Start () 
    {
        trackManager = GI_RaceTrackManager.Instance;

        // Without PlayerCar, playerController stays null and FixedUpdate never spawns or clears
        // anything.
        if (PlayerCar != null)
        {
            playerController = PlayerCar.GetComponent<GI_RaceDriverController>();
          
            VehiclePool = new List<VehiclePoolItem>[TrafficVehicles.Count];

            for (counter = 0; counter < VehiclePool.Length; counter++)
            {
                VehiclePool[counter] = new List<VehiclePoolItem>(TrafficSetting.VehiclePoolSize);
            }
        }
	}

    float tDistance;

    float frandom;
    float flastrandom;

    float distDiff;

    Vector3 line1Position;
    Vector3 line2Position;
    
    GameObject tgameObj;
    
    void FixedUpdate()
    {
        if (trackManager != null 
            && playerController != null
            && currentTrackInterfaceNum != playerController.CurrentInterfaceNum)
        {
 

            // Clears the interface five behind the previous one, plus any skipped when the player
            // jumped several. For example, a move from 10 to 14 clears 5 and then 6 to 8, keeping
            // 9 onward.
            if (currentTrackInterfaceNum > 5)
            {
                Debug.Log("Current interface before calling disable is " + currentTrackInterfaceNum);
                DisableVehicles(currentTrackInterfaceNum - 5);
                for (int skipped = currentTrackInterfaceNum - 4; skipped < playerController.CurrentInterfaceNum - 5; skipped++)
                {
                    DisableVehicles(skipped);
                }
            }

            SetVehicleSpeed(playerController.CurrentInterfaceNum);

         

            // A move back to a lower interface spawns nothing and keeps the stored higher index.
            if (currentTrackInterfaceNum > playerController.CurrentInterfaceNum)
                return;

            currentTrackInterfaceNum = playerController.CurrentInterfaceNum;

            tDistance = trackManager.GetInterface(currentTrackInterfaceNum).GetTrackDistance();

            tinterface = trackManager.GetInterface(nextTrackInterfaceNum);
            // Extends coverage one interface at a time until it lies MaxCoverDistance past the
            // player's interface. At the last interface the index is clamped and the loop breaks
            // before spawning, so nothing more is added there.
            while (tinterface.GetTrackDistance() - tDistance < TrafficSetting.MaxCoverDistance)
            {                
                nextTrackInterfaceNum++;
                if (nextTrackInterfaceNum >= trackManager.GetInterfaceCount())
                {
                    nextTrackInterfaceNum = trackManager.GetInterfaceCount() - 1;
                    break;
                }
                tinterface = trackManager.GetInterface(nextTrackInterfaceNum);   

                distDiff = tinterface.GetTrackDistance() - trackManager.GetInterface(nextTrackInterfaceNum - 1).GetTrackDistance();

                // Places one vehicle per MaxVehicleLength of section length, stepping back from
                // the new interface toward the previous one. A 50-unit section with length 20 uses
                // t 0.4, then about 0.67, and stops with 10 left, giving two vehicles. A section
                // no longer than that length gets none.
                while (distDiff > TrafficSetting.MaxVehicleLength)
                {
                    // Lateral fraction between the left and right walls, kept within 0.1 to 0.9.
                    // It is mirrored when it repeats the previous value, so consecutive vehicles
                    // sit at different offsets.
                    frandom = Random.Range(0.1f, 0.9f);
                    if (frandom == flastrandom)
                        frandom = 1 - flastrandom;

                    flastrandom = frandom;

                    frandom = Mathf.Clamp(frandom, 0.0f, 1.0f);

                    line1Position = Vector3.Lerp(tinterface.LeftWallNode, trackManager.GetInterface(nextTrackInterfaceNum - 1).LeftWallNode, TrafficSetting.MaxVehicleLength / distDiff);
                    line2Position = Vector3.Lerp(tinterface.RightWallNode, trackManager.GetInterface(nextTrackInterfaceNum - 1).RightWallNode, TrafficSetting.MaxVehicleLength / distDiff);

                    tgameObj = Instantiate(TrafficVehicles[0].VehiclePrefeb, Vector3.Lerp(line1Position, line2Position, frandom), trackManager.GetTrackSectionRotation(nextTrackInterfaceNum)) as GameObject;

                    distDiff -= TrafficSetting.MaxVehicleLength;

                    AddToPool(tgameObj, nextTrackInterfaceNum, 0);
                }
            }
        }
    }

    



    private void AddToPool(GameObject gameObj, int interfaceIndex, int carType)
    {
        Debug.Log("Add new car of type " + carType + " to pool at interface " + interfaceIndex);
        VehiclePoolItem item = new VehiclePoolItem();

        item.GameObj = gameObj;
        item.IsEnabled = true;
        item.RaceTrackInterfaceIndex = interfaceIndex;

        VehiclePool[carType].Add(item);
    }

    /// <summary>
    /// Destroys every pooled object at the interface and marks it disabled, but the item stays in
    /// its list. It shares the counter fields with SetVehicleSpeed, so neither may run inside the
    /// other's loops.
    /// </summary>
    private void DisableVehicles(int interfaceIndex)
    {
        for (counter = 0; counter < VehiclePool.Length; counter++)
        {
            for (counter1 = 0; counter1 < VehiclePool[counter].Count; counter1++)
            {
                if (VehiclePool[counter][counter1].RaceTrackInterfaceIndex == interfaceIndex)
                {
                    Debug.Log("De-activate car at interface " + interfaceIndex);
                    VehiclePool[counter][counter1].IsEnabled = false;
                    Destroy(VehiclePool[counter][counter1].GameObj);
                }
            }
        }
    }

    private void SetVehicleSpeed(int currentInterfaceIndex)
    {
        for (counter = 0; counter < VehiclePool.Length; counter++)
        {
            for (counter1 = 0; counter1 < VehiclePool[counter].Count; counter1++)
            {
                if (VehiclePool[counter][counter1].RaceTrackInterfaceIndex >= currentInterfaceIndex &&
                    VehiclePool[counter][counter1].RaceTrackInterfaceIndex <= currentInterfaceIndex + 3 && 
                    VehiclePool[counter][counter1].IsEnabled == true)
                {
                    TrafficController trafficController = VehiclePool[counter][counter1].GameObj.GetComponent<TrafficController>();
                    if(trafficController != null)
                    {

                    }
                }
            }
        }
    }

}
