/*
 * Drives one car from track data and from what its trigger colliders report. Each physics step it
 * works out which track interface the car is crossing, reads that interface's race-line speed and
 * scales it by skill, race state and damage. It then lowers that speed for cars ahead, beside or
 * on a collision course, and may steer around a car caught by the radar trigger. The result
 * becomes smoothed Throttle and Steering values that other code reads through the getter
 * overrides. The Register methods fill Threats, InterestObjects and LaneInfo between steps, and
 * FixedUpdate reads them and clears them at the end of each full step. A stuck check switches to
 * recovery mode, which alternates reverse and forward driving until the car faces and moves along
 * the track again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake fetches Car and Rigidbody with GetComponent, and later code dereferences them without
/// checks, so these attributes make Unity add both components.
/// </summary>
[RequireComponent(typeof(Car))]
[RequireComponent(typeof(Rigidbody))]
public class GI_RaceDriverAIController : GI_RaceDriverAbstractController {
    #region Public Variables
    /// <summary>
    /// Passed to ComputeAdabptableAISkillFactor and used for the lane-change delay: a lane change
    /// needs more than 1000 - SkillLevel*100 racing steps since the last one, so level 5 waits for
    /// more than 500 steps.
    /// </summary>
    public int SkillLevel = 5;
    /// <summary>
    /// When false, FixedUpdate zeroes Throttle and Steering and forces NavMode to Recovery on every
    /// step.
    /// </summary>
    public bool Active = true;
    /// <summary>
    /// Smallest gap between the radar car's box and a wall that lets that side count as open space.
    /// It also divides the gap to get the random chance of squeezing through when neither side is
    /// open.
    /// </summary>
    public float AvoidanceWidth = 2.5f;
    #endregion

    #region Private Variables
    /// <summary>
    /// Divides the node's processed speed to get the share of it that the skill factor scales. For
    /// example, 140 / 3.5 gives an offset of 40 in ComputeTargetSpeed.
    /// </summary>
    private float SkillBias = 3.5f;

    /// <summary>
    /// The only trigger built inactive. FixedUpdate switches it on and off each step to match
    /// mergeInProgress.
    /// </summary>
    private GameObject MergeAITrigger;

    /// <summary>
    /// Speed taken from the current race-line node. It changes only while the car is within the
    /// node's radius, and it is the base that TargetSpeed starts from each step.
    /// </summary>
    private float CurrentTargetSpeed = 200f;
    private float CurrentSpeed;

    /// <summary>
    /// Working speed for the current step. Each stage of FixedUpdate may lower, floor or replace it
    /// before it goes to CalculateIdealThrottle.
    /// </summary>
    private float TargetSpeed;
    /// <summary>
    /// TargetSpeed from the end of the previous full step, after health scaling. It limits how fast
    /// the target may rise while following a front car.
    /// </summary>
    private float PrevSpeed;

    /// <summary>
    /// CurrentTargetSpeed at the moment the car passed into the current interface. It is the
    /// starting point of the lerp in ComputeTargetSpeed.
    /// </summary>
    private float PrevTargetSpeed = 200f;

    private Vector3 CurrentPosition;

    /// <summary>
    /// Per-step summary of nearby cars. Its Distance and Speed arrays are indexed by race line, and
    /// it is cleared at the end of each step.
    /// </summary>
    private GI_RaceDriverLaneSpeedInfo LaneInfo = new GI_RaceDriverLaneSpeedInfo();
    /// <summary>
    /// Speed at which the steering blend factor reaches 1. At 125 mph the steering moves half way
    /// toward the new value each step.
    /// </summary>
    private float maxSpeedBias = 250f;

    /// <summary>
    /// Track data around this car, refreshed every racing step. RegisterThreat reads its Direction
    /// between steps.
    /// </summary>
    private GI_RaceTrackManager_TrackData TrackData = new GI_RaceTrackManager_TrackData();
    /// <summary>
    /// Scratch track data for the radar threat's own interface. It is reused each step so no new
    /// object is allocated.
    /// </summary>
    private GI_RaceTrackManager_TrackData ThreatTrackData = new GI_RaceTrackManager_TrackData();

    /// <summary>
    /// Seconds over which the road-ahead query blends from PrevRLN to TempRLN. The blend is
    /// LaneChangeInterpolator / LaneChangeDuration, clamped to 0..1.
    /// </summary>
    private float LaneChangeDuration = 1f;

    // Track AI Stuff
    public int CurrRLN; // Persisted Current Race Line Node
    /// <summary>
    /// Recomputed each step from CurrRLN for the current interface. Other cars read it through
    /// GetCurrentRaceLine, and RegisterLaneSpeed uses it to index LaneInfo.
    /// </summary>
    private int TempRLN; // Non-peristed Current Race Line Node
    private int PrevRLN; // Persisted Previous Race Line Node
    /// <summary>
    /// World-space direction toward the steering point. Avoidance may overwrite it, and it is
    /// flattened and normalized before steering is derived from it.
    /// </summary>
    private Vector3 VectorToTarget;
    /// <summary>
    /// Smoothed throttle output. Positive values drive and negative values brake, or reverse in
    /// recovery.
    /// </summary>
    private float Throttle;
    private float Steering;
    /// <summary>
    /// Reset to false at the start of each racing step. Only the hand-brake command sets it, and it
    /// makes steering snap to full lock.
    /// </summary>
    private bool isBraking;
    /// <summary>
    /// Filled by GetRoadAheadDirection through ref each step, after FixedUpdate resets it. The
    /// Register methods read the value left by the last step.
    /// </summary>
    private bool mergeInProgress;
    private float mergeAheadDistance;

    private GI_RaceTrackManager TrackManager;
    /// <summary>
    /// Six slots created in Start and indexed by (int)ThreatRegion. Each slot keeps the nearest
    /// object reported for its region since the last clear.
    /// </summary>
    private List<GI_RaceDriverAIThreatInfo> Threats = new List<GI_RaceDriverAIThreatInfo>();
    /// <summary>
    /// Every object reported through RegisterInterest, with no filtering or de-duplication.
    /// FixedUpdate sweeps them for collisions and clears the list, and RemoveCar and ResetCar wait
    /// for it to be empty.
    /// </summary>
    private List<GI_RaceDriverAIThreatInfo> InterestObjects = new List<GI_RaceDriverAIThreatInfo> ();

    /// <summary>
    /// 2D vectors keep y at 0 and reuse their storage each step. Only x and z are written.
    /// </summary>
    private Vector3 ForwardVector2D = Vector3.zero;
    private Vector3 CurrentTargetLook2D = Vector3.zero;
    private Vector3 VelocityVector2D = Vector3.zero;
    /// <summary>
    /// -1 means no command was given. Both values are reset to -1 at the end of every step, so
    /// callers must set them again each step.
    /// </summary>
    private float MinimumSpeed = -1f;
    private float TargetSpeedOverride = -1f;

    /// <summary>
    /// Lookahead distance is CurrentSpeed * PredictionSpeedRatio, clamped between the min and max
    /// copied from the track manager in Start.
    /// </summary>
    private float PredictionSpeedRatio;
    private float MinPredictionDistance;
    private float MaxPredictionDistance;

    // Local access to Track Manager data in order to access it quickly

    // Vehicle Follower Thingy
    private int CurrentInterfaceNum;
    /// <summary>
    /// CurrentInterfaceNum, above, is the interface the car is heading toward, and this one is the
    /// one just behind. Index 0 wraps to the last interface.
    /// </summary>
    private int PreviousInterfaceNum;
    /// <summary>
    /// Crossing CurrentTarget's plane advances both targets, and falling back behind
    /// PreviousTarget's plane steps both back.
    /// </summary>
    private GI_RaceTrackManager_TrackInterface CurrentTarget;
    private GI_RaceTrackManager_TrackInterface PreviousTarget;

    /// <summary>
    /// Counts racing steps since the last lane change. Start sets it to -500, which delays the
    /// first lane change decision by 500 extra steps.
    /// </summary>
    private int LaneChangeDecisionCounter;
    /// <summary>
    /// Seconds since the last lane change, added up only while racing. A value of 1 or more means
    /// the blend has finished, and avoidance sets it straight to 1.
    /// </summary>
    private float LaneChangeInterpolator;

    private Transform MyTransform;
    private Rigidbody MyRigidBody;
    private Car MyCar;
    /// <summary>
    /// Counts racing steps. Stuck detection stays off until it passes 500.
    /// </summary>
    private int GameFrameCounter;
    /// <summary>
    /// Seconds spent in recovery. Past 5 seconds, recovery ends regardless.
    /// </summary>
    private float CrashTimer;

    /// <summary>
    /// Any of these three flags stops FixedUpdate from driving and puts the car in Recovery.
    /// </summary>
    private bool RetiredFromRace;
    private bool FinishedRace;
    private bool ResettingCar;

    /// <summary>
    /// One-step command set by SetHandBrakeOverride and cleared at the end of the next full step.
    /// </summary>
    private bool HandBrakeOverride;
    #endregion

    #region Public Methods
	
    /// <summary>
    /// Value set by FixedUpdate. It moves toward its goal by at most 0.05 up or 0.2 down per step
    /// unless hard braking is needed.
    /// </summary>
    public override float GetThrottle()
    {
        return Throttle;
    }

    /// <summary>
    /// Steering in -1..1. Positive values turn right, because Unity's cross product of forward and
    /// a point to the right has a positive y.
    /// </summary>
    public override float GetSteering()
    {
        return Steering;
    }

    public override bool IsBraking()
    {
        return isBraking;
    }

    /// <summary>
    /// Returns the line matched this step rather than the persisted CurrRLN. Other AI compare it
    /// with their own TempRLN to decide whether a side car shares their line.
    /// </summary>
    public override int GetCurrentRaceLine()
    {
        return TempRLN;
    }
	
    public override bool IsActive()
    {
        return Active;
    }
	
    /// <summary>
    /// Delegates to Car, which FixedUpdate also reads as CurrentSpeed.
    /// </summary>
    public override float GetCurrentMPH()
    {
        return MyCar.GetCurrentMPH();
    }
	
    protected override void Awake()
    {
        // The base Awake runs before the caches are filled.
        base.Awake();

        TrackManager = GI_RaceTrackManager.Instance;
        MyCar = GetComponent<Car>();
        // MyTransform has to be cached before BuildTriggers, which parents each trigger to it.
        MyTransform = transform;
        MyRigidBody = GetComponent<Rigidbody>();
        BuildTriggers();
    }

    /// <summary>
    /// Creates five child trigger objects, each tagged with the ThreatRegion that its reports go
    /// to. All use box colliders. Only the merge trigger starts inactive, and its GameObject is
    /// kept so FixedUpdate can toggle it.
    /// </summary>
    private void BuildTriggers()
    {
        // Build the series of collision triggers for the AI's front and sides
        // AI Front Trigger	     
        
        BuildTriggerObject("Front AI Trigger", 
                           "Car Trigger", 
                           true, 
                           "CarBoxTrigger", 
                           new Vector3(0f, 1f, 6f), 
                           new Vector3(2.34f, 10.37f, 12f), 
                           ThreatRegion.Front);

        // The box is centred 7 units left and is 12 wide, so it spans local x from -13 to -1. The
        // right trigger mirrors it.
        BuildTriggerObject("Left AI Trigger", 
                           "Car Trigger", 
                           true, 
                           "CarBoxTrigger", 
                           new Vector3(-7f, 1f, 0f), 
                           new Vector3(12f, 10f, 15f), 
                           ThreatRegion.Left);

        BuildTriggerObject("Right AI Trigger", 
                           "Car Trigger", 
                           true, 
                           "CarBoxTrigger", 
                           new Vector3(7f, 1f, 0f), 
                           new Vector3(12f, 10f, 15f), 
                           ThreatRegion.Right);

        BuildTriggerObject("Long Range AI Trigger", 
                           "Car Trigger", 
                           true, 
                           "CarLongRangeTrigger", 
                           new Vector3(0f, 1f, 6f), 
                           new Vector3(5f, 10f, 15f), 
                           ThreatRegion.LongRange);

        // Wider than the front box (20 against 2.34 wide) so that cars in the lane being merged
        // into are reported while a merge is in progress.
        MergeAITrigger = BuildTriggerObject("Merge AI Trigger", 
                                            "Car Trigger", 
                                            false, 
                                            "CarBoxTrigger", 
                                            new Vector3(0f, 1f, 6f), 
                                            new Vector3(20f, 10.37f, 15f), 
                                            ThreatRegion.Merge);
    }

    /// <summary>
    /// Builds one child GameObject at the car's origin with identity local rotation and unit scale,
    /// so center and size are in the car's local space. triggerScript selects the collider:
    /// "CarSphereTrigger" gets a sphere of radius size.x, and "CarBoxTrigger" or
    /// "CarLongRangeTrigger" gets a box. Any other name gets no collider. A matching CarTriggerBase
    /// component is added and told its region, and objectEnabled decides whether the object starts
    /// active.
    /// </summary>
    private GameObject BuildTriggerObject(string objectName, 
                                          string objectLayer, 
                                          bool objectEnabled, 
                                          string triggerScript, 
                                          Vector3 center, 
                                          Vector3 size, 
                                          ThreatRegion threatRegion)
    {
        int layer = LayerMask.NameToLayer(objectLayer);

        GameObject newTrigger = new GameObject(objectName);
        newTrigger.layer = layer;
        newTrigger.transform.parent = MyTransform;
        newTrigger.transform.localPosition = Vector3.zero;
        newTrigger.transform.localRotation = Quaternion.identity;
        newTrigger.transform.localScale = new Vector3(1f, 1f, 1f);

        // Create Collider
        if (triggerScript == "CarSphereTrigger")
        {
            SphereCollider collider = newTrigger.AddComponent<SphereCollider>();
            collider.isTrigger = true;
            collider.center = center;
            collider.radius = size.x;
            collider.enabled = objectEnabled;
        }
        else if (triggerScript == "CarBoxTrigger" || triggerScript == "CarLongRangeTrigger")
        {
            BoxCollider collider = newTrigger.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.center = center;
            collider.size = size;
            // Box colliders are always enabled, unlike the sphere branch, so only SetActive below
            // controls whether a box trigger fires.
            collider.enabled = true;
        }

        // Create CarTrigger
        CarTriggerBase carTrigger = null;
        if (triggerScript == "CarBoxTrigger")
        {
            carTrigger = newTrigger.AddComponent<CarBoxTrigger>();
        }
        else if (triggerScript == "CarLongRangeTrigger")
        {
            carTrigger = newTrigger.AddComponent<CarLongRangeTrigger>();
        }
        else if (triggerScript == "CarSphereTrigger")
        {
            carTrigger = newTrigger.AddComponent<CarSphereTrigger>();
        }
        else if (triggerScript == "PlayerFrontTrigger")
        {
            // "PlayerFrontTrigger" gets a trigger component but no collider from this method.
            carTrigger = newTrigger.AddComponent<PlayerFrontTrigger>();
        }

        // An unrecognised triggerScript leaves carTrigger null, so no region is assigned.
        if (carTrigger)
        {
            carTrigger.ColliderRegion = threatRegion;
        }
        
        newTrigger.SetActive(objectEnabled);

        return newTrigger;
    }

    private void Start()
    {
        // Fill up the Threats list
        for (int i = 0; i < 6; i++)
        {
            // Six empty slots so that Threats[(int)region] can be indexed. They must exist before
            // any Register call arrives.
            GI_RaceDriverAIThreatInfo tempInfo = new GI_RaceDriverAIThreatInfo();

            tempInfo.tiGameObject = null;
            tempInfo.tiCollider = null;

            Threats.Add(tempInfo);
        }

        // Get a reference to the track information off the bat
        if (TrackManager != null)
        {
            // -1 means the start position lies in no track section, and ConnectionStatus is left
            // as it was.
            CurrentInterfaceNum = TrackManager.GetInterface(MyTransform.position);

            if (CurrentInterfaceNum == -1)
            {
                Debug.Log("Starting Sector Error! Car not contained in valid section of track \n");
            }
            else
            {
                // The AI works, we're connected
                ConnectionStatus = GI_RaceDriverController_ConnectionStatus.Connected;

                // Wraps backward. For example, with 40 interfaces, a start at interface 0 gives a
                // previous interface of 39.
                PreviousInterfaceNum = CurrentInterfaceNum == 0 ? TrackManager.TrackInterfaces.Count - 1 : CurrentInterfaceNum - 1;
                CurrentTarget = TrackManager.TrackInterfaces[CurrentInterfaceNum];
                PreviousTarget = TrackManager.TrackInterfaces[PreviousInterfaceNum];
                PredictionSpeedRatio = TrackManager.Prediction_SpeedRatio;
                MinPredictionDistance = TrackManager.MinTrackPrediction;
                MaxPredictionDistance = TrackManager.MaxTrackPrediction;

                // Fills TrackData before the first FixedUpdate, so RegisterThreat can already use
                // TrackData.Direction.
                TrackManager.GetTrackData(CurrentInterfaceNum, MyTransform, ref TrackData, null);
                ForwardVector2D = new Vector3(MyTransform.forward.x, 0f, MyTransform.forward.z).normalized;
                CurrentTargetLook2D = new Vector3(CurrentTarget.Look.x, 0f, CurrentTarget.Look.z).normalized;
            }
        }

        SetSkillLevel(SkillLevel); // Set AI skill level

        CurrentPosition = MyTransform.position;
        PrevRLN = CurrRLN;

        // Assigned directly rather than through SetNavigationMode, which would refuse to leave
        // Recovery.
        NavMode = GI_RaceDriverNavigationMode.LineFollowing;

        VectorToTarget = MyTransform.forward;

        // Makes the car wait 500 racing steps longer than the skill delay before its first
        // voluntary lane change. It also keeps the merge lane change, which needs a positive
        // counter, off for the first 500 steps.
        LaneChangeDecisionCounter = -500;

        LaneInfo.Clear();
        GameFrameCounter = 0;
        CrashTimer = 0f;
    }

    public override GI_RaceDriverNavigationMode GetNavigationMode()
    {
        return NavMode;
    }

    /// <summary>
    /// Recovery cannot be left through this method. FixedUpdate calls it with LineFollowing at the
    /// end of every step, so any other mode set from outside lasts one step unless it is set again.
    /// </summary>
    public void SetNavigationMode(GI_RaceDriverNavigationMode navMode)
    {
        if (NavMode == GI_RaceDriverNavigationMode.Recovery)
        {
            return;
        }

        NavMode = navMode;
    }

    public void SetHandBrakeOverride()
    {
        HandBrakeOverride = true;
    }

    public void SetMinimumSpeed(float speed)
    {
        MinimumSpeed = speed;
    }

    public void SetTargetSpeedOverride(float speed)
    {
        TargetSpeedOverride = speed;
    }

    /// <summary>
    /// Reports Neutral when disconnected, before the start or after the end of the race, or when
    /// CurrentSpeed is negative and the target is under 2. Stuck detection in FixedUpdate only runs
    /// while the gear is Engaged.
    /// </summary>
    public override GI_RaceDriverController_GearStatus GetGearStatus()
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return GI_RaceDriverController_GearStatus.Neutral;
        }

        GI_RaceTrackManager_RaceStatus raceStatus = TrackManager.GetRaceStatus();

        if (raceStatus == GI_RaceTrackManager_RaceStatus.Ended ||
            raceStatus == GI_RaceTrackManager_RaceStatus.GetReady ||
            (CurrentSpeed < 0f && TargetSpeed < 2f))
        {
            return GI_RaceDriverController_GearStatus.Neutral;
        }

        return GI_RaceDriverController_GearStatus.Engaged;
    }

    public void SetSkillLevel(int skill)
    {
        SkillLevel = skill;
    }

    /// <summary>
    /// Registers information about nearby traffic cars
    /// </summary>
    /// <param name="gObject"></param>
    public void RegisterLaneSpeed(GameObject gObject)
    {
        // For every car reported, it takes the part of that car's velocity along this car's
        // facing, converts it to mph and floors it at 0. Cars within 200 units add to the count
        // and the sum used for the average. For the reported car's race line, only the nearest
        // car's distance and speed are kept. A lane with no car keeps positive infinity in
        // Distance, and FixedUpdate reads that as an empty lane.
        if (gObject == null)
        {
            return;
        }

        Transform iTransform = gObject.transform;
        GI_RaceDriverAbstractController driver = gObject.GetComponent<GI_RaceDriverAbstractController>();
        Car car = gObject.GetComponent<Car>();

        if (car != null && driver != null && iTransform != null)
        {
            int driverLine = driver.GetCurrentRaceLine();
            float velocity = Mathf.Max(Vector3.Dot(MyTransform.forward, car.GetComponent<Rigidbody>().velocity) * GI_Math.MPSTOMPH, 0f);
            float distance = Vector3.Distance(iTransform.position, MyTransform.position);

            if (distance < 200f)
            {
                LaneInfo.CarCount++;
                LaneInfo.CarSpeedSum += velocity;
            }

            if (distance < LaneInfo.Distance[driverLine])
            {
                LaneInfo.Distance[driverLine] = distance;
                LaneInfo.Speed[driverLine] = velocity;
            }
        }
    }

    public Vector3 GetVectorToTarget()
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return Vector3.zero;
        }

        // After a full step this is the flattened, normalized steering direction. Before the first
        // racing step it holds the car's forward vector.
        return VectorToTarget;
    }

    public Vector3 GetCurrentPosition()
    {
        if (MyCar)
        {
            return MyCar.GetPosition();
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Other AI pass this value to GetTrackData and GetApproachVector as the section of the car
    /// they are avoiding.
    /// </summary>
    public override int GetCurrentTarget()
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return -1;
        }

        return CurrentInterfaceNum;
    }

    public int GetPreviousTarget()
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return -1;
        }

        // Derived from CurrentInterfaceNum with wraparound rather than read from
        // PreviousInterfaceNum.
        return CurrentInterfaceNum == 0 ? TrackManager.TrackInterfaces.Count - 1 : CurrentInterfaceNum - 1;
    }

    /// <summary>
    /// Appends without checking for duplicates, so one object can appear several times in a step.
    /// FixedUpdate reads tiCollider.attachedRigidbody for each entry.
    /// </summary>
    public void RegisterInterest(GameObject go, Collider col, Collider trig)
    {
        GI_RaceDriverAIThreatInfo i = new GI_RaceDriverAIThreatInfo();
        i.tiGameObject = go;
        i.tiCollider = col;
        i.tiTrigger = trig;
        
        InterestObjects.Add(i);
    }

    /// <summary>
    /// Merge and Front reports both compete for the Front slot, and other regions are ignored.
    /// Distance is the reported object's local z in front of this car. While merging, merge reports
    /// are pushed further away by up to 5 units and clamped to 0..30. The nearest report wins.
    /// </summary>
    public void RegisterFrontThreat(ThreatRegion region, GameObject go, Collider col, Collider trig)
    {
        if (region != ThreatRegion.Merge && region != ThreatRegion.Front)
        {
            return;
        }

        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return;
        }

        GI_RaceDriverAIThreatInfo threat = Threats[(int)ThreatRegion.Front];
        // trig must be a BoxCollider or null. A non-null collider of another type fails this cast.
        BoxCollider boxCollider = (BoxCollider)trig;

        if (boxCollider == null)
        {
            return;
        }

        float go_dist = MyTransform.InverseTransformPoint(go.transform.position).z;

        // Objects whose pivot is behind the car are never front threats.
        if (go_dist < 0f)
        {
            return;
        }

        if (region == ThreatRegion.Merge && mergeInProgress)
        {
            // We must add a bias to mergeAheadDistance depending on how slow we are
            // traveling.
            float bias = 0f;

            // At 70 mph with mergeAheadDistance 60, alpha is 60/100 = 0.6 and 3 units are added.
            // Below 60 mph the divisor becomes 1100, so the same case adds only about 0.27.
            if (MyCar.GetCurrentMPH() < 60f)
            {
                bias = 1000f;
            }

            float alpha = mergeAheadDistance / (100f + bias);
            go_dist += 5f * alpha;
            go_dist = Mathf.Clamp(go_dist, 0f, 30f);
        }

        // Replaces the slot only with something nearer. The first report after a clear always
        // takes the slot.
        if (threat.tiGameObject != null)
        {
            float threat_dist = threat.tiDistance;

            if (go_dist < threat_dist)
            {
                threat.tiGameObject = go;
                threat.tiCollider = col;

                threat.tiDistance = go_dist;
                threat.tiTrigger = boxCollider;
            }
        }
        else
        {
            threat.tiGameObject = go;
            threat.tiCollider = col;

            threat.tiDistance = go_dist;
            threat.tiTrigger = boxCollider;
        }
    }

    /// <summary>
    /// Stores, per region, the reported object whose closest bounding-box point is nearest the
    /// trigger box's inner edge. Left and Right reports also record the nearest object in the space
    /// just ahead at that side, which later blocks avoidance toward it.
    /// </summary>
    public void RegisterThreat(ThreatRegion region, GameObject go, Collider col, Collider trig)
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return;
        }

        GI_RaceDriverAIThreatInfo threat = Threats[(int)region];
        BoxCollider boxCollider = (BoxCollider)trig;

        if (boxCollider == null)
        {
            return;
        }

        Vector3 position = MyCar.GetPosition();
        Vector3 boxPosition;

        // The reference point is the box edge nearest the car. For LongRange it is the back face,
        // moved back by half the depth, and for Left it is the right face. Every other region uses
        // the left face.
        if (region == ThreatRegion.LongRange)
        {
            boxPosition = boxCollider.bounds.center - boxCollider.transform.forward * (boxCollider.size.z * 0.5f);
        }
        else if (region == ThreatRegion.Left)
        {
            boxPosition = boxCollider.bounds.center + boxCollider.transform.right * (boxCollider.size.x * 0.5f);
        }
        else
        {
            boxPosition = boxCollider.bounds.center - boxCollider.transform.right * (boxCollider.size.x * 0.5f);
        }

        // Flattened to the car's height so that only horizontal separation counts.
        boxPosition.y = position.y;

        // Point on the other collider's world-space axis-aligned bounds that lies closest to this
        // car.
        Vector3 closestPos = col.ClosestPointOnBounds(position);

        if (threat.tiGameObject != null)
        {
            float threat_dist = Vector3.Distance(closestPos, boxPosition);

            if (threat_dist < threat.tiDistance)
            {
                threat.tiGameObject = go;
                threat.tiCollider = col;

                threat.tiDistance = threat_dist;
                threat.tiTrigger = boxCollider;
                threat.tiContact = closestPos;
            }
        }
        else
        {
            threat.tiGameObject = go;
            threat.tiCollider = col;

            threat.tiDistance = Vector3.Distance(closestPos, boxPosition);
            threat.tiTrigger = boxCollider;
            threat.tiContact = closestPos;
        }

        // Check if we need to be concerned about space to the front for any side
        // threats
        if (region == ThreatRegion.Left || region == ThreatRegion.Right)
        {
            // It counts as blocking the space ahead when it is nearer the next interface along the
            // track direction than this car is, sits 0 to 6 units ahead in local z, and is more
            // than 4 units to the side. For example, local (-5, 0, 3) qualifies. The smallest z is
            // kept.
            Transform goTransform = go.transform;
            float field_dist = Vector3.Dot(CurrentTarget.Position - MyTransform.position, TrackData.Direction);

            float car_dist = Vector3.Dot(CurrentTarget.Position - goTransform.position, TrackData.Direction);
            Vector3 curr_threat_pos = MyTransform.InverseTransformPoint(goTransform.position);

            if (car_dist < field_dist && curr_threat_pos.z > 0f && curr_threat_pos.z < 6f && Mathf.Abs(curr_threat_pos.x) > 4f)
            {
                if (threat.tiClosestFrontSpaceObject == null)
                {
                    threat.tiClosestFrontSpaceObject = go;
                    threat.tiClosestFrontSpaceObjectLocalZ = curr_threat_pos.z;
                }
                else if (curr_threat_pos.z < threat.tiClosestFrontSpaceObjectLocalZ)
                {
                    threat.tiClosestFrontSpaceObject = go;
                    threat.tiClosestFrontSpaceObjectLocalZ = curr_threat_pos.z;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // overrideSteering means an avoidance point replaced the road-ahead target. The wall flags
        // stop steering toward an occupied side.
        float throttle = 0f;
        bool overrideSteering = false;
        bool overrideLeftWall = false;
        bool overrideRightWall = false;

        // Once disconnected the controller stays disconnected. It returns without touching
        // Throttle or Steering.
        if (TrackManager == null || ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            ConnectionStatus = GI_RaceDriverController_ConnectionStatus.Disconnected;
            return;
        }

        // An idle car drops its commands and interest objects but keeps its threat slots until the
        // next full step clears them.
        if (!Active || RetiredFromRace || ResettingCar)
        {
            Throttle = 0f;
            Steering = 0f;
            NavMode = GI_RaceDriverNavigationMode.Recovery;
            InterestObjects.Clear();

            SetMinimumSpeed(-1f);
            SetTargetSpeedOverride(-1f);
            return;
        }

        CurrentPosition = MyCar.GetPosition();
        CurrentSpeed = MyCar.GetCurrentMPH();

        float health, bodyHealth, engineHealth;
        MyCar.GetHealth(out health, out bodyHealth, out engineHealth);

        GI_RaceTrackManager_RaceStatus raceStatus = TrackManager.GetRaceStatus();

        // Reset before GetRoadAheadDirection refills the merge values for this step.
        isBraking = false;

        mergeInProgress = false;
        mergeAheadDistance = 0f;

        // Inside FixedUpdate, Time.deltaTime gives the fixed step length, so the interpolator
        // counts seconds.
        if (raceStatus == GI_RaceTrackManager_RaceStatus.Racing)
        {
            LaneChangeDecisionCounter++;
            LaneChangeInterpolator += Time.deltaTime;
        }

        // Outside Racing nothing drives the car, and the per-step inputs are cleared so stale
        // reports are not used when the race starts.
        if (raceStatus != GI_RaceTrackManager_RaceStatus.Racing)
        {
            Throttle = 0f;
            Steering = 0f;

            SetMinimumSpeed(-1f);
            SetTargetSpeedOverride(-1f);
            InterestObjects.Clear();
            LaneInfo.Clear();

            return;
        }

        // Must run before GetTrackData and the node lookup, because it may move
        // CurrentInterfaceNum and CurrentTarget to the next or previous interface.
        UpdateTrackPosition();
        TrackManager.GetTrackData(CurrentInterfaceNum, MyTransform, ref TrackData, null);

        // Maps the persisted line to a valid node index on this interface. ComputeTargetSpeed
        // updates CurrentTargetSpeed only when the car is near that node.
        TempRLN = CurrentTarget.GetMatchingRaceLineNodeIndex(CurrRLN);
        GI_RaceTrackManager_RaceLineNode tarNode = CurrentTarget.RaceLineNodes[TempRLN];
        ComputeTargetSpeed(tarNode);

        if (raceStatus == GI_RaceTrackManager_RaceStatus.Ended || raceStatus == GI_RaceTrackManager_RaceStatus.GetReady)
        {
            TargetSpeed = 0f;
        }
        else
        {
            TargetSpeed = CurrentTargetSpeed;
        }


        // A finished car keeps driving at half speed, so 180 becomes 90.
        if (FinishedRace)
        {
            TargetSpeed *= 0.5f;
        }

        // For example, a ratio of 0.5 at 100 mph gives 50, which is then clamped to the track's
        // prediction range.
        float predictionDistance = Mathf.Clamp(CurrentSpeed * PredictionSpeedRatio, 
                                               MinPredictionDistance, 
                                               MaxPredictionDistance);

        // Returns the world point to steer at, which is why VectorToTarget is that point minus the
        // position. The fourth argument blends PrevRLN to TempRLN: an interpolator of 0.4 with a
        // duration of 1 gives 0.4. mergeInProgress and mergeAheadDistance come back through ref.
        Vector3 predictionTarget = TrackManager.GetRoadAheadDirection(CurrentInterfaceNum,
                                                                       TempRLN,
                                                                       PrevRLN,
                                                                       Mathf.Clamp01(LaneChangeInterpolator / LaneChangeDuration),
                                                                       CurrentPosition,
                                                                       predictionDistance,
                                                                       ref mergeInProgress,
                                                                       150f,
                                                                       ref mergeAheadDistance);

        if (mergeInProgress)
        {
            MergeAITrigger.SetActive(true);
        }
        else
        {
            MergeAITrigger.SetActive(false);
        }

        VectorToTarget = predictionTarget - CurrentPosition;

        // These slots hold whatever the triggers reported since the previous step's clear.
        GI_RaceDriverAIThreatInfo frontThreat = Threats[(int)ThreatRegion.Front];
        GI_RaceDriverAIThreatInfo leftThreat = Threats[(int)ThreatRegion.Left];
        GI_RaceDriverAIThreatInfo rightThreat = Threats[(int)ThreatRegion.Right];
        GI_RaceDriverAIThreatInfo radarThreat = Threats[(int)ThreatRegion.LongRange];

        if (TrackManager.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing)
        {
            GameFrameCounter++;

            // ForwardVector2D keeps y at 0 from its initialisation, so only x and z need
            // refreshing.
            var f = MyTransform.forward;
            ForwardVector2D.x = f.x;
            ForwardVector2D.z = f.z;
            ForwardVector2D.Normalize();

            var v = MyRigidBody.velocity;
            VelocityVector2D.x = v.x;
            VelocityVector2D.z = v.z;

            // dot compares the car's facing with the next interface's look direction. dot2
            // compares the direction of motion with it, and a car at rest has a zero normalized
            // velocity, so dot2 is 0.
            var dot = Vector3.Dot(ForwardVector2D, CurrentTargetLook2D);
            var dot2 = Vector3.Dot(VelocityVector2D.normalized, CurrentTargetLook2D);

            // Stuck threshold is a quarter of the slower first-node speed of the two interfaces,
            // possibly lowered further by a quarter of the average nearby car speed. Nodes at 120
            // and 80 give 20, and a 60 average lowers it to 15.
            float minimum = Mathf.Min(CurrentTarget.RaceLineNodes[0].Speed, PreviousTarget.RaceLineNodes[0].Speed) * 0.25f;
            minimum = Mathf.Min(LaneInfo.CarSpeedSum / LaneInfo.CarCount * 0.25f, minimum);

            // Stuck checks run only in normal driving with the gear engaged and no speed command
            // this step.
            if (NavMode != GI_RaceDriverNavigationMode.Recovery && 
                GetGearStatus() == GI_RaceDriverController_GearStatus.Engaged && 
                MinimumSpeed == -1f && TargetSpeedOverride == -1f)
            {
                if (GameFrameCounter > 500)
                {
                    bool stuckDetected = false;

                    // The facing test comes first, then the motion test, then a
                    // slow-with-nothing-ahead test, then a blocked-by-a-stopped-car test. Any one
                    // of them triggers recovery.
                    if (dot < 0.25881f) // Check for going the wrong way
                    {
                        stuckDetected = true;
                    }
                    else if (dot2 <= 0f) // Check for going the wrong way
                    {
                        stuckDetected = true;
                    }
                    else if (frontThreat.tiGameObject == null) // Not hitting anything
                    {
                        if (CurrentSpeed <= minimum && NavMode != GI_RaceDriverNavigationMode.SpeedAveraging)
                        {
                            stuckDetected = true; // We are stuck in some way in recovery mode trigger and respawn
                        }
                    }
                    else
                    {
                        // Blocked means the front object is within 5 units and both cars are under
                        // 5 mph. The front object must carry a Car component.
                        if (frontThreat.tiDistance < 5f && CurrentSpeed < 5f)
                        {
                            Car threat_car = frontThreat.tiGameObject.GetComponent<Car>();

                            if (threat_car.GetCurrentMPH() < 5f)
                            {
                                stuckDetected = true;
                            }
                        }
                    }

                    if (stuckDetected)
                    {
                        ActivateRecoveryMode(true);
                        CrashTimer = 0f;
                    }
                }
            }
            else if (NavMode == GI_RaceDriverNavigationMode.Recovery)
            {
                // Recovery ends once the car faces and moves along the track above the minimum
                // speed, or as soon as a speed command arrives.
                if ((dot >= 0.25881f && dot2 >= 0f && CurrentSpeed > minimum) || MinimumSpeed != -1f || TargetSpeedOverride != -1f)
                {
                    ActivateRecoveryMode(false);
                    CrashTimer = 0f;
                }

                RecoveryTimer += Time.deltaTime;
                CrashTimer += Time.deltaTime;

                // Sometimes the AI just gets stuck in recovery mode for some odd reason. This resets it.
                if (CrashTimer > 5f)
                {
                    // Forced exit after 5 seconds, whether or not the car has recovered.
                    ActivateRecoveryMode(false);
                    CrashTimer = 0f;
                }

                // Reverse lasts 35% of a recovery step. For example, a 4 s step gives 1.4 s of
                // reversing before switching to forward from the current position.
                if (RecoveryDriveMode == GI_RaceDriverRecoveryDriveMode.Reverse && RecoveryTimer > RecoveryStepMaxDuration * 0.35f)
                {
                    RecoveryDriveMode = GI_RaceDriverRecoveryDriveMode.Forward;
                    RecoveryTimer = 0f;
                    RecoveryStepStartPosition = MyTransform.position;
                }
                else if (RecoveryTimer > RecoveryStepMaxDuration)
                {
                    // A forward phase that moved less than 5 units (squared distance under 25)
                    // switches back to reverse. The timer and start point restart either way.
                    Vector3 offset = RecoveryStepStartPosition - MyTransform.position;

                    if (offset.sqrMagnitude < 25f)
                    {
                        RecoveryDriveMode = GI_RaceDriverRecoveryDriveMode.Reverse; 
                    }

                    RecoveryTimer = 0f;
                    RecoveryStepStartPosition = MyTransform.position;
                }
            }

            // Avoidance and all speed shaping below are skipped in recovery, which uses fixed
            // throttle rules further down.
            if (NavMode != GI_RaceDriverNavigationMode.Recovery)
            {
                if (radarThreat.tiGameObject != null)
                {
                    // Layer mask for the sphere casts. They report only objects on the "Car"
                    // layer.
                    int carMask = 1 << LayerMask.NameToLayer("Car");
                    // Ends up as a speed factor. 1 means a clear path, hits lower it, and 0 means
                    // there is no gap to aim for.
                    var lastAveragedEdge = 1f;
                    var radarBounds = radarThreat.tiCollider.bounds;

                    Vector3 radarLocalCenter = MyTransform.InverseTransformPoint(radarBounds.center);
                    // The radar car's interface is used to build wall planes at its position. The
                    // bool returned by GetTrackData is later passed to GetApproachVector as its
                    // flipped argument.
                    int threatSection = radarThreat.tiGameObject.GetComponent<GI_RaceDriverAbstractController>().GetCurrentTarget();

                    // Draw a wall plane
                    bool threatInRange = TrackManager.GetTrackData(threatSection, radarThreat.tiGameObject.transform, ref ThreatTrackData, MyTransform);
                    // l and r are the radar box centre's signed distances along each wall plane's
                    // normal. Both are non-negative only when the centre is on the normal side of
                    // both walls.
                    var l = Vector3.Dot(ThreatTrackData.LeftWallPlane.normal, radarBounds.center) - ThreatTrackData.LeftWallPlane.distance;
                    var r = Vector3.Dot(ThreatTrackData.RightWallPlane.normal, radarBounds.center) - ThreatTrackData.RightWallPlane.distance;

                    if (l >= 0f && r >= 0f)
                    {
                        // Find the point on the wall closest to the car
                        // Perpendicular offsets in all directions
                        var closestPoint = float.PositiveInfinity;
                        // Each side's gap is the distance from the centre's foot point on that
                        // wall to the nearest of the box's four horizontal corners, compared as
                        // squared lengths.
                        var tempClosestPoint = closestPoint;
                        // Foot point of the radar box centre on the left wall plane, found by
                        // moving back along the normal by l.
                        Vector3 avoidancePointLeft = radarBounds.center - ThreatTrackData.LeftWallPlane.normal * l;
                        Vector3 perpNegZ = new Vector3(radarBounds.min.x, radarBounds.center.y, radarBounds.max.z);
                        Vector3 perpPosZ = new Vector3(radarBounds.max.x, radarBounds.center.y, radarBounds.max.z);
                        Vector3 perpPosX = new Vector3(radarBounds.max.x, radarBounds.center.y, radarBounds.min.z);
                        Vector3 perpNegX = new Vector3(radarBounds.min.x, radarBounds.center.y, radarBounds.min.z);

                        // Compute shortest distance (bad way)
                        var distPerpNegZ = avoidancePointLeft - perpNegZ;
                        tempClosestPoint = distPerpNegZ.sqrMagnitude;

                        if (tempClosestPoint < closestPoint) 
                        {
                            closestPoint = tempClosestPoint;
                        }

                        var distPerpPosZ = avoidancePointLeft - perpPosZ;
                        tempClosestPoint = distPerpPosZ.sqrMagnitude;

                        if (tempClosestPoint < closestPoint)
                        {
                            closestPoint = tempClosestPoint;
                        }

                        var distPerpPosX = avoidancePointLeft - perpPosX;
                        tempClosestPoint = distPerpPosX.sqrMagnitude;

                        if (tempClosestPoint < closestPoint)
                        {
                            closestPoint = tempClosestPoint;
                        }

                        var distPerpNegX = avoidancePointLeft - perpNegX;
                        tempClosestPoint = distPerpNegX.sqrMagnitude;

                        if (tempClosestPoint < closestPoint)
                        {
                            closestPoint = tempClosestPoint;
                        }

                        // Square root taken once, after the nearest squared distance has been
                        // found.
                        float leftClosestPoint = Mathf.Sqrt(closestPoint);
                        // The right side repeats the search, seeded with the first corner's
                        // squared distance instead of infinity.
                        Vector3 avoidancePointRight = radarBounds.center - ThreatTrackData.RightWallPlane.normal * r;
                        
                        distPerpNegZ = avoidancePointRight - perpNegZ;
                        closestPoint = distPerpNegZ.sqrMagnitude;

                        distPerpPosZ = avoidancePointRight - perpPosZ;
                        tempClosestPoint = distPerpPosZ.sqrMagnitude;

                        if (tempClosestPoint < closestPoint)
                        {
                            closestPoint = tempClosestPoint;
                        }

                        distPerpPosX = avoidancePointRight - perpPosX;
                        tempClosestPoint = distPerpPosX.sqrMagnitude;

                        if (tempClosestPoint < closestPoint)
                        {
                            closestPoint = tempClosestPoint;
                        }

                        distPerpNegX = avoidancePointRight - perpNegX;
                        tempClosestPoint = distPerpNegX.sqrMagnitude;

                        if (tempClosestPoint < closestPoint)
                        {
                            closestPoint = tempClosestPoint;
                        }

                        float rightClosestPoint = Mathf.Sqrt(closestPoint);

                        // Look for empty space in all directions
                        var emptyLeftSpace = true;
                        // A side is open only if its gap reaches AvoidanceWidth and no side threat
                        // occupies the space just ahead on that side. For example, with a width of
                        // 2.5, a gap of 3.1 with no such car is open.
                        var emptyRightSpace = true;

                        if (leftClosestPoint < AvoidanceWidth || leftThreat.tiClosestFrontSpaceObject != null)
                        {
                            emptyLeftSpace = false;
                        }

                        if (rightClosestPoint < AvoidanceWidth || rightThreat.tiClosestFrontSpaceObject != null)
                        {
                            emptyRightSpace = false;
                        }

                        if (emptyLeftSpace && emptyRightSpace)
                        {
                            // Choose the line that will produce a rod that is most to
                            // the right of the driver. If left of center subtract penalty
                            // else add bonus to final score of both paths
                            Vector3 avoidNegotiateRight = radarBounds.center - ThreatTrackData.RightWallPlane.normal * (r - rightClosestPoint * 0.5f);
                            // Each candidate point lies inside the gap, half the measured gap away
                            // from its wall. It starts from the box centre and moves along the
                            // normal by the wall distance minus half the gap.
                            Vector3 avoidNegotiateLeft = radarBounds.center - ThreatTrackData.LeftWallPlane.normal * (l - leftClosestPoint * 0.5f);

                            // Measure: dist(proj(a, b), proj(c, d)) aka cross product
                            var temp = MyTransform.forward;
                            // The cross product's magnitude is the sine of the angle between the
                            // car's facing and the direction to each candidate, so a candidate
                            // needing more turning has a larger value.
                            var dir = avoidNegotiateLeft - CurrentPosition;
                            var right = Vector3.Cross(temp, dir.normalized);
                            var crossProdA = right.magnitude;

                            temp = MyTransform.forward;
                            var avoidance = avoidNegotiateRight - CurrentPosition;
                            right = Vector3.Cross(temp, avoidance.normalized);

                            var crossProdB = right.magnitude;
                            // Positive scores pick the right point and negative ones the left. The
                            // turning terms add 2*(sinLeft - sinRight). The track-width term adds
                            // (left - right wall distance) / the larger, times 0.5, so 6 and 4 add
                            // 0.33. The gap term adds (right - left gap) / the larger, times 5, so
                            // gaps 2 and 4 add 2.5.
                            var score = 0f;

                            score -= crossProdB * 2f;
                            score += crossProdA * 2f;

                            // Correct for size of drivable area
                            score += (TrackData.LeftWallDistance - TrackData.RightWallDistance) / Mathf.Max(TrackData.LeftWallDistance, TrackData.RightWallDistance) * 0.5f;

                            // Correct for relative space needed
                            score += (rightClosestPoint - leftClosestPoint) / Mathf.Max(leftClosestPoint, rightClosestPoint) * 5f;

                            // If threat on left values may become negative, on the right positive. if negative the AI
                            // will maneuver to the right (and vice versa).
                            if (radarLocalCenter.x > 0f)
                            {
                                // A radar car whose centre is on this car's right (positive local
                                // x) moves the score 0.5 toward the left point, and one on the
                                // left moves it toward the right.
                                score -= 0.5f;
                            }
                            else
                            {
                                score += 0.5f;
                            }

                            // Additional scores from beams sweeping right and left to>>>> IS there rod?

                                        // Right
                                        var hitsRight = Physics.SphereCastAll(avoidNegotiateLeft, 1.5f, ThreatTrackData.Direction, 10f, carMask);

                            // Left
                            var hitsLeft = Physics.SphereCastAll(avoidNegotiateRight, 1.5f, ThreatTrackData.Direction, 10f, carMask);

                            // Each hit within 10 units ahead of a candidate counts more the closer
                            // it is. A hit at 4 from the left point adds 6, and a hit at 4 from
                            // the right point subtracts 6. Every hit also adds distance/10 to
                            // lastAveragedEdge, and the clamp below caps the total at 1.
                            for (int i = 0; i < hitsRight.Length; i++)
                            {
                                var hit = hitsRight[i];
                                score += 10f - hit.distance;
                                lastAveragedEdge += hit.distance / 10f;
                            }

                            for (int i = 0; i < hitsLeft.Length; i++)
                            {
                                var hit = hitsLeft[i];
                                score -= 10f - hit.distance;
                                lastAveragedEdge += hit.distance / 10f;
                            }

                            // Either way, the approach walk covers half the straight distance to
                            // the chosen point, and that side's gap goes in as the space argument.
                            if (score < 0f)
                            {
                                avoidNegotiateLeft = GetApproachVector(avoidNegotiateLeft, 
                                                                       threatSection, 
                                                                       Vector3.Distance(CurrentPosition, avoidNegotiateLeft) / 2f, 
                                                                       true,
                                                                       leftClosestPoint,
                                                                       threatInRange);

                                VectorToTarget = avoidNegotiateLeft - CurrentPosition;
                                overrideSteering = true;
                            }
                            else
                            {
                                avoidNegotiateRight = GetApproachVector(avoidNegotiateRight, 
                                                                        threatSection, 
                                                                        Vector3.Distance(CurrentPosition, avoidNegotiateRight) / 2f, 
                                                                        false,
                                                                        rightClosestPoint,
                                                                        threatInRange);

                                VectorToTarget = avoidNegotiateRight - CurrentPosition;
                                overrideSteering = true;
                            }
                        }
                        else if (emptyLeftSpace)
                        {
                            // With only the left side open, the nearest car hit beyond the gap
                            // sets lastAveragedEdge. A hit at 3 units gives 0.3.
                            Vector3 avoidPoint = radarBounds.center - ThreatTrackData.LeftWallPlane.normal * (l - leftClosestPoint * 0.5f);
                            var hits = Physics.SphereCastAll(avoidPoint, 1.5f, ThreatTrackData.Direction, 10f, carMask);

                            for (int i = 0; i < hits.Length; i++)
                            {
                                var hit = hits[i];
                                var rayVal = hit.distance / 10f;
            
                                if (rayVal < lastAveragedEdge) 
                                {
                                    lastAveragedEdge = rayVal;
                                }
                            }

                            // The right direction vector will suffice for the determination
                            avoidPoint = GetApproachVector(avoidPoint, 
                                                           threatSection, 
                                                           Vector3.Distance(CurrentPosition, avoidPoint) / 2f, 
                                                           true,
                                                           leftClosestPoint,
                                                           threatInRange);

                            // Replaces the road-ahead direction for this step, and
                            // overrideSteering makes the raw, unblended steering apply.
                            VectorToTarget = avoidPoint - CurrentPosition;
                            overrideSteering = true;
                        }
                        else if (emptyRightSpace)
                        {
                            // Right
                            Vector3 avoidPoint = radarBounds.center - ThreatTrackData.RightWallPlane.normal * (r - rightClosestPoint * 0.5f);
                            // Mirrors the left-only case with the right wall plane and gap.
                            var hits = Physics.SphereCastAll(avoidPoint, 1.5f, ThreatTrackData.Direction, 10f, carMask);

                            for (int i = 0; i < hits.Length; i++)
                            {
                                var hit = hits[i];
                                var rayVal = hit.distance / 10f;

                                if (rayVal < lastAveragedEdge) 
                                {
                                    lastAveragedEdge = rayVal;
                                }
                            }

                            // The right direction vector will suffice for the determination
                            avoidPoint = GetApproachVector(avoidPoint, 
                                                           threatSection, 
                                                           Vector3.Distance(CurrentPosition, avoidPoint) / 2f, 
                                                           false,
                                                           rightClosestPoint,
                                                           threatInRange);

                            VectorToTarget = avoidPoint - CurrentPosition;
                            overrideSteering = true;
                        }
                        else // Stick to the middle of the track and slow down depending on threat angle, distance and ally speed
                        {
                            // Here the chosen side's gap is below AvoidanceWidth, so chanceFreeway
                            // is under 1 and acts as a probability. A 2.0 gap with a width of 2.5
                            // gives a 0.8 chance. The left side needs a ratio above 0.25, the
                            // right side above 0.6, and the left is tried only when its gap is the
                            // larger one.
                            var nowhereToGo = true;

                            if (leftClosestPoint > rightClosestPoint && leftThreat.tiClosestFrontSpaceObject == null)
                            {
                                // Go for the line that gives the most clearance
                                var chanceFreeway = leftClosestPoint / AvoidanceWidth;
                                // Left avoidance producer
                                if (UnityEngine.Random.value < chanceFreeway && chanceFreeway > 0.25f)
                                {
                                    Vector3 avoidPoint = radarBounds.center - ThreatTrackData.LeftWallPlane.normal * (l - leftClosestPoint * 0.5f);
                                    var hits = Physics.SphereCastAll(avoidPoint, 1.5f, ThreatTrackData.Direction, 10f, carMask);
                        
                                    for (int i = 0; i < hits.Length; i++)
                                    {
                                        var hit = hits[i];
                                        var rayVal = hit.distance / 10f;

                                        if (rayVal < lastAveragedEdge) 
                                        {
                                            lastAveragedEdge = rayVal;
                                        }
                                    }

                                    avoidPoint = GetApproachVector(avoidPoint, 
                                                                   threatSection, 
                                                                   Vector3.Distance(CurrentPosition, avoidPoint) / 2f, 
                                                                   true,
                                                                   leftClosestPoint,
                                                                   threatInRange);

                                    VectorToTarget = avoidPoint - CurrentPosition;
                                    nowhereToGo = false;
                                    overrideSteering = true;
                                }
                            }
                            else if (rightThreat.tiClosestFrontSpaceObject == null)
                            {
                                // Reached when the left gap is not larger or the left front space
                                // is occupied. A right gap of 2.0 with a width of 2.5 gives 0.8,
                                // which passes the 0.6 minimum.
                                var chanceFreeway = rightClosestPoint / AvoidanceWidth;

                                if (UnityEngine.Random.value < chanceFreeway && chanceFreeway > 0.6f)
                                {
                                    // Right rap producer
                                    Vector3 avoidPoint = radarBounds.center - ThreatTrackData.RightWallPlane.normal * (r - rightClosestPoint * 0.5f);
                                    var hits = Physics.SphereCastAll(avoidPoint, 1.5f, ThreatTrackData.Direction, 10f, carMask);
                        
                                    for (int i = 0; i < hits.Length; i++)
                                    {
                                        var hit = hits[i];
                                        var rayVal = hit.distance / 10f;

                                        if (rayVal < lastAveragedEdge) 
                                        {
                                            lastAveragedEdge = rayVal;
                                        }
                                    }

                                    avoidPoint = GetApproachVector(avoidPoint, 
                                                                   threatSection, 
                                                                   Vector3.Distance(CurrentPosition, avoidPoint) / 2f, 
                                                                   false,
                                                                   rightClosestPoint,
                                                                   threatInRange);

                                    VectorToTarget = avoidPoint - CurrentPosition;
                                    nowhereToGo = false;
                                    overrideSteering = true;
                                }
                            }

                            // With no gap chosen, lastAveragedEdge becomes 0. The slowed target
                            // below then drops to its 5 mph floor before the threat's speed is
                            // added.
                            if (nowhereToGo) // Cover all the path
                            {
                                lastAveragedEdge = 0f;
                            }
                        }

                        if (lastAveragedEdge != 0f) 
                        {
                            // Any non-zero value is clamped to 0.1..1, and a zero stays zero.
                            lastAveragedEdge = Mathf.Clamp(lastAveragedEdge, 0.1f, 1f);
                        }

                        // Reduce speed directly ahead
                        if (radarThreat.tiDistance < 100f)
                        {
                            // Within 100 units, speed scales with distance (the factor is clamped
                            // to 0.3..1 over 50 units), with alignment to the steering direction
                            // and with 0.7 times the edge factor. Base 150, distance 25, alignment
                            // 0.9 and edge 1 give 47.25, which the next line floors at 5. The
                            // radar car's forward speed in mph, at most the base, is then added,
                            // so 60 mph gives 107.25, and the result can reach twice the base.
                            TargetSpeed = CurrentTargetSpeed * (Mathf.Clamp(radarThreat.tiDistance / 50f, 0.3f, 1f) * 
                                                                Mathf.Clamp01(Vector3.Dot(MyTransform.forward, VectorToTarget.normalized)) * 
                                                                (lastAveragedEdge * 0.7f));

                            TargetSpeed = Mathf.Clamp(TargetSpeed, 5f, CurrentTargetSpeed);
                            var tempRigidBody = radarThreat.tiGameObject.GetComponent<Rigidbody>();
                            TargetSpeed += Mathf.Clamp(Vector3.Dot(tempRigidBody.velocity, MyTransform.forward) * GI_Math.MPSTOMPH, 0f, CurrentTargetSpeed);
                        }

                        // A car already alongside blocks steering toward its side even while
                        // avoiding.
                        if (leftThreat.tiGameObject != null)
                        {
                            overrideLeftWall = true;
                        }

                        if (rightThreat.tiGameObject != null)
                        {
                            overrideRightWall = true;
                        }

                        // Reset RLN settings and decision making
                        CurrRLN = TempRLN = PrevRLN = TrackManager.GetClosestRaceLine(CurrentInterfaceNum, MyTransform.position);
                        // After an avoidance step the car rejoins the nearest race line with no
                        // blend, and the lane-change delay starts again.
                        LaneChangeDecisionCounter = 0;
                        LaneChangeInterpolator = 1f;
                    }
                }

                // The normal-driving adjustments below run only when no avoidance point replaced
                // the steering target this step.
                if (!overrideSteering) // Only check if the AI is not in a special avoid mode
                {
                    // In SpeedAveraging the target is capped at the average speed of nearby cars.
                    if (NavMode == GI_RaceDriverNavigationMode.SpeedAveraging)
                    {
                        if (LaneInfo.CarCount > 0)
                        {
                            float averageLaneSpeed = LaneInfo.CarSpeedSum / LaneInfo.CarCount;

                            if (averageLaneSpeed < TargetSpeed)
                            {
                                TargetSpeed = averageLaneSpeed;

                                if (TargetSpeed < 0f)
                                {
                                    TargetSpeed = 0f;
                                }
                            }
                        }
                    }

                    // Predicts contact with interest objects ahead. Each body sweeps a 1.5-radius
                    // sphere on the ground plane from one unit behind its pivot to one velocity
                    // step ahead. An object is tested only if it is closer than the last car found
                    // on a collision course, and the smallest non-negative u0 wins.
                    var timeToContact = 999999f;
                    Vector3 heading = Vector3.zero;
                    var impendingCollision = false;
                    GameObject threatCar = null;

                    float collDist = 999999f;
                    var v0 = MyRigidBody.velocity;
                    v0.y = 0f;
                    Vector3 oo = MyTransform.position - MyTransform.forward;
                    Vector3 of = MyTransform.position + v0;
                    oo.y = of.y = 0f;

                    foreach (GI_RaceDriverAIThreatInfo tempThreat in InterestObjects)
                    {
                        Transform threatTransform = tempThreat.tiGameObject.transform;

                        if (Vector3.Dot(MyTransform.forward, threatTransform.position - MyTransform.position) > 0f)
                        {
                            var dist = Vector3.Distance(threatTransform.position, MyTransform.position);

                            if (dist < collDist)
                            {
                                var v1 = tempThreat.tiCollider.attachedRigidbody.velocity;
                                v1.y = 0f;
                                Vector3 oa = threatTransform.position - threatTransform.forward;
                                Vector3 ob = threatTransform.position + v1;
                                oa.y = ob.y = 0f;

                                var u0 = 1f;
                                var u1 = 1f;

                                if (GI_Math.SphereSweepSphere(1.5f, oo, of, 1.5f, oa, ob, ref u0, ref u1) && u0 >= 0f)
                                {
                                    if (u0 < timeToContact)
                                    {
                                        impendingCollision = true;
                                        timeToContact = u0;

                                        heading.x = v1.x;
                                        heading.y = v1.y;
                                        heading.z = v1.z;

                                        threatCar = tempThreat.tiGameObject;
                                        collDist = dist;
                                    }
                                }
                            }
                        }
                    }

                    if (impendingCollision)
                    {
                        // Straight-line distance this car covers before the predicted contact.
                        var distanceToContact = (MyRigidBody.velocity * timeToContact).magnitude;

                        // Test same velocity vector projection collision
                        var forward = MyTransform.forward;
                        var selfVelocity = MyRigidBody.velocity;
                        var selfForwardComp = Vector3.Dot(forward, selfVelocity);

                        // Applies only when this car moves forward faster than 1 unit per second
                        // along its facing.
                        if (selfForwardComp > 1f)
                        {
                            var otherForwardComp = Vector3.Dot(forward, threatCar.GetComponent<Rigidbody>().velocity);
                            // Closing speed along this car's facing. A value of 0 or less means
                            // the other car is pulling away or keeping pace.
                            var deltaVel = (selfForwardComp - otherForwardComp) * 2.2369363f;

                            if (deltaVel > 0f)
                            {
                                // Slow down
                                var alpha = 1f - Mathf.Clamp01(distanceToContact / 70f);
                                // alpha grows from 0 at 70 units to 1 at contact. A contact 35
                                // units away with a closing speed of 20 lowers TargetSpeed by 10.
                                TargetSpeed -= deltaVel * alpha;

                                if (TargetSpeed < 0f)
                                {
                                    TargetSpeed = 0f;
                                }
                            }
                        }
                    }

                    if (leftThreat.tiGameObject != null)
                    {
                        Transform leftTransform = leftThreat.tiGameObject.transform;
                        var leftDriver = leftThreat.tiGameObject.GetComponent<GI_RaceDriverAbstractController>();
                        var leftCar = leftThreat.tiGameObject.GetComponent<Car>();

                        Vector3 threatLocalPosition = MyTransform.InverseTransformPoint(leftTransform.position);
                        var field_distDot = Vector3.Dot(CurrentTarget.Position - MyTransform.position, TrackData.Direction);
                        var car_distDot = Vector3.Dot(CurrentTarget.Position - leftTransform.position, TrackData.Direction);

                        // Match race lines
                        if (leftDriver.GetCurrentRaceLine() == TempRLN && leftCar.GetCurrentMPH() > 10f)
                        {
                            // Side cars slow this car only when they share its race line and move
                            // above 10 mph. Ahead along the track, 0 to 30 units in front and more
                            // than 4 to the side, the target drops by (TargetSpeed - sideSpeed/4)
                            // * alpha. At 100 against 80, 15 units ahead, that is 80 * 0.5, giving
                            // 60.
                            if (car_distDot < field_distDot)
                            {
                                if (threatLocalPosition.z > 0f && threatLocalPosition.z < 30f && Mathf.Abs(threatLocalPosition.x) > 4f)
                                {
                                    var genericNewSpeed = leftCar.GetCurrentMPH();

                                    if (genericNewSpeed < TargetSpeed)
                                    {
                                        float genericSpeedDiff = TargetSpeed - genericNewSpeed / 4f;
                                        var genericAlpha = 1f - Mathf.Clamp01(threatLocalPosition.z / 30f);
                                        TargetSpeed -= genericSpeedDiff * genericAlpha;

                                        if (TargetSpeed < 0f)
                                        {
                                            TargetSpeed = 0f;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A side car level or just behind (local z -0.3..0) blocks
                                // steering toward it instead.
                                if (threatLocalPosition.z > -0.3f && threatLocalPosition.z < 0f && Mathf.Abs(threatLocalPosition.x) > 4f)
                                {
                                    overrideLeftWall = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With nothing on the left during a merge, once any earlier lane change
                        // has finished, the car moves one line left and the blend restarts from
                        // the old line.
                        var newRLN = -1;

                        if (mergeInProgress && LaneChangeDecisionCounter > 0 && LaneChangeInterpolator >= 1f)
                        {
                            newRLN = TrackManager.GetNextLeftRaceLineNode(CurrentInterfaceNum, TempRLN);

                            if (newRLN != -1 && newRLN != CurrRLN)
                            {
                                PrevRLN = TempRLN;
                                TempRLN = CurrRLN = newRLN;

                                LaneChangeDecisionCounter = 0;
                                LaneChangeInterpolator = 0f;
                            }
                        }
                    }

                    // Mirrors the left-side handling for a car on the right.
                    if (rightThreat.tiGameObject != null)
                    {
                        Transform rightTransform = rightThreat.tiGameObject.transform;
                        var rightDriver = rightThreat.tiGameObject.GetComponent<GI_RaceDriverAbstractController>();

                        Vector3 threatLocalPosition = MyTransform.InverseTransformPoint(rightTransform.position);
                        var rightCar = rightThreat.tiGameObject.GetComponent<Car>();

                        var field_distDot = Vector3.Dot(CurrentTarget.Position - MyTransform.position, TrackData.Direction);
                        var car_distDot = Vector3.Dot(CurrentTarget.Position - rightTransform.position, TrackData.Direction);

                        // Match race lines
                        if (rightDriver.GetCurrentRaceLine() == TempRLN && rightCar.GetCurrentMPH() > 10f)
                        {
                            if (car_distDot < field_distDot)
                            {
                                if (threatLocalPosition.z > 0f && threatLocalPosition.z < 30f && Mathf.Abs(threatLocalPosition.x) > 4f)
                                {
                                    var genericNewSpeed = rightCar.GetCurrentMPH();

                                    if (genericNewSpeed < TargetSpeed)
                                    {
                                        float genericSpeedDiff = TargetSpeed - genericNewSpeed / 4f;
                                        var genericAlpha = 1f - Mathf.Clamp01(threatLocalPosition.z / 30f);
                                        TargetSpeed -= genericSpeedDiff * genericAlpha;

                                        if (TargetSpeed < 0f)
                                        {
                                            TargetSpeed = 0f;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (threatLocalPosition.z > -0.3f && threatLocalPosition.z < 0f && Mathf.Abs(threatLocalPosition.x) > 4f)
                                {
                                    overrideRightWall = true;
                                }
                            }   
                        }
                    }

                    // Change lanes to faster ones
                    if (CurrentTarget.RaceLineNodes.Count != 1 && 
                        LaneChangeInterpolator >= 1f && 
                        LaneChangeDecisionCounter > 1000 - SkillLevel*100 && 
                        !mergeInProgress && 
                        LaneInfo.Distance[TempRLN] != float.PositiveInfinity)
                    {
                        // Iterate from current line to left and right looking for a faster lane.
                        var tempRln = TempRLN;
                        // Tries to change to a faster line only if the interface has several
                        // lines, the last change has finished, the skill delay has passed, no
                        // merge is running and a car was reported on the current line. It scans
                        // right, if the right is free, then left, if the left is free. Each line
                        // faster than the best so far is taken, and the scan stops at the first
                        // line with no reported car.
                        var tempSpeed = LaneInfo.Speed[tempRln];

                        // This is pretty inefficient but never mind, this is going to apply only to few cars and not every frame.
                        var newRLN = -1;
                        var pick = false;

                        if (rightThreat.tiGameObject == null)
                        {
                            newRLN = TempRLN;

                            // For example, from a line at 40 mph, a right line at 55 becomes the
                            // best choice, and a further right line with no car is picked at once.
                            while ((newRLN = TrackManager.GetNextRightRaceLineNode(CurrentInterfaceNum, newRLN)) != -1)
                            {
                                if (LaneInfo.Speed[newRLN] > tempSpeed || LaneInfo.Distance[newRLN] == float.PositiveInfinity)
                                {
                                    tempRln = newRLN;
                                    tempSpeed = LaneInfo.Speed[newRLN];

                                    if (LaneInfo.Distance[newRLN] == float.PositiveInfinity)
                                    {
                                        pick = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (leftThreat.tiGameObject == null && !pick)
                        {
                            newRLN = TempRLN;

                            while ((newRLN = TrackManager.GetNextLeftRaceLineNode(CurrentInterfaceNum, newRLN)) != -1)
                            {
                                if (LaneInfo.Speed[newRLN] > tempSpeed || LaneInfo.Distance[newRLN] == float.PositiveInfinity)
                                {
                                    tempRln = newRLN;
                                    tempSpeed = LaneInfo.Speed[newRLN];

                                    if (LaneInfo.Distance[newRLN] == float.PositiveInfinity)
                                    {
                                        pick = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // && binds tighter than ||. Only CurrRLN changes here, and the next step's
                        // GetMatchingRaceLineNodeIndex turns it into TempRLN while the blend runs
                        // from PrevRLN.
                        if (pick || tempRln != TempRLN && tempRln != -1)
                        {
                            PrevRLN = TempRLN;
                            CurrRLN = tempRln;

                            LaneChangeDecisionCounter = 0;
                            LaneChangeInterpolator = 0f;
                        }
                    }
                }

                if (frontThreat.tiGameObject != null && TargetSpeed > 0f)
                {
                    Car frontCar = frontThreat.tiGameObject.GetComponent<Car>();

                    // front car is slowing me down
                    var c = frontCar.GetCurrentMPH();

                    // A front car below a quarter of this car's speed forces the target to 0.
                    if (c < CurrentSpeed * 0.25f)
                    {
                        TargetSpeed = 0f;
                    }
                    else if (c < TargetSpeed)
                    {
                        // The target drops by (TargetSpeed - frontSpeed/1.5) times closeness
                        // within the trigger depth. A target of 100 against 60, 6 units into a
                        // 12-deep box, gives 100 - 60*0.5 = 70. Anything under 5 units stops the
                        // car.
                        var d = TargetSpeed - c / 1.5f;
                        var alpha = 1f - Mathf.Clamp01(frontThreat.tiDistance / ((BoxCollider)frontThreat.tiTrigger).size.z);
                        TargetSpeed -= d * alpha;

                        if (TargetSpeed <= 0.1f || frontThreat.tiDistance < 5f)
                        {
                            TargetSpeed = 0f;
                        }
                        // Above 30 mph, a rising target behind a front car may climb only 1 mph
                        // per step from the previous step's target.
                        if (TargetSpeed > 30f && PrevSpeed > 30f && (TargetSpeed > PrevSpeed) && !overrideSteering)
                        {
                            TargetSpeed = PrevSpeed + 1;
                        }
                    }
                }
            }
        }

        // Obey received commands
        if (MinimumSpeed != -1f && (TargetSpeed < MinimumSpeed) && !overrideSteering)
        {
            // The minimum speed acts as a floor. The override then replaces the target outright,
            // except during a merge or avoidance, so it wins over the minimum.
            TargetSpeed = MinimumSpeed;
        }
        if (TargetSpeedOverride != -1f && !mergeInProgress && !overrideSteering)
        {
            TargetSpeed = TargetSpeedOverride;
        }

        if (HandBrakeOverride)
        {
            // Braking here only changes steering, which snaps to full lock in the steering's
            // direction further down.
            isBraking = true;
        }

        // Body, engine health diminishes efficiency. If more than 50 health
        // things are fine.
        if (health < 25f) // Cars go down to 25% effeciency at zero health level
        {
            // Overall health is floored at 25 and engine health at 50 and weighted 2:1. Full
            // health keeps the target unchanged, and health 25 with engine 50 gives (0.5 + 0.5) /
            // 3, a third of the target.
            health = 25f;
        }
        if (engineHealth < 50f) // Cars more or less retain their efficiency as long as the engine is in not in the red zone
        {
            engineHealth = 50f;
        }

        TargetSpeed *= ((health / 100f) * 2f + (engineHealth / 100f)) / 3f;

        if (NavMode == GI_RaceDriverNavigationMode.Recovery)
        {
            // Reverse recovery aims for 25 mph and negates the throttle. Forward recovery uses a
            // fixed 0.55.
            if (RecoveryDriveMode == GI_RaceDriverRecoveryDriveMode.Reverse)
            {
                TargetSpeed = 25f;
                throttle = CalculateIdealThrottle(CurrentSpeed, TargetSpeed);
                throttle = -throttle;
            }
            else
            {
                throttle = 0.55f;
            }
        }
        else
        {
            throttle = CalculateIdealThrottle(CurrentSpeed, TargetSpeed);
        }

        // Throttle rises by 0.05 per step. It falls by 0.2 per step, or jumps straight to the new
        // value when that is below -0.75, and it is not lowered once it is at or below -0.8. For
        // example, 0.5 toward -0.3 becomes 0.3.
        if (throttle > Throttle)
        {
            Throttle += 0.05f;
        }
        else if (Throttle > throttle && Throttle > -0.8f)
        {
            if (throttle < -0.75f) // Really need to slow down asap
            {
                Throttle = throttle;
            }
            else
            {
                Throttle -= 0.2f;
            }
        }

        VectorToTarget.y = 0f;
        // Normalized after y is removed, so the cross product below measures only horizontal
        // turning.
        VectorToTarget.Normalize();

        var currentForward = new Vector3(MyTransform.forward.x, 0f, MyTransform.forward.z);
        Vector3 temp = Vector3.Cross(currentForward.normalized, VectorToTarget);
        // steerMod is the sine of the angle to the target, made negative for targets on the left.
        // A target 30° to the right gives 0.5, and a target directly behind gives about 0.
        var steerMod = temp.magnitude;

        if (temp.y < 0f)
        {
            steerMod = -steerMod;
        }

        if (NavMode == GI_RaceDriverNavigationMode.Recovery)
        {
            Debug.Log("We are in the recovery mode");
            Steering = Mathf.Clamp(steerMod, -1f, 1f);

            if (RecoveryDriveMode == GI_RaceDriverRecoveryDriveMode.Reverse)
            {
                // Reversing turns the wheels opposite to the target direction, with a fivefold
                // gain before clamping.
                Steering = Mathf.Clamp(steerMod * 5f, -1f, 1f);
                Steering = -Steering;
            }
            else
            {
                // Forward recovery moves a quarter of the way toward the new steering each step.
                Steering = Mathf.Lerp(Steering, Mathf.Clamp(steerMod, -1f, 1f), 0.25f);
            }
        }
        else
        {
            // Faster cars take up new steering more quickly. At 50 mph the blend moves 0.2 of the
            // way per step.
            var lerpFactor = Mathf.Min(CurrentSpeed / maxSpeedBias, 1f);
            var interpolatedSteering = Mathf.Lerp(Steering, Mathf.Clamp(steerMod, -1f, 1f), lerpFactor);

            if (isBraking)
            {
                interpolatedSteering = Mathf.Sign(steerMod);
            }

            // The wall flags cancel steering toward an occupied side, with negative values meaning
            // left.
            if (interpolatedSteering < 0f && overrideLeftWall)
            {
                interpolatedSteering = 0f;
            }
            else if (interpolatedSteering > 0f && overrideRightWall)
            {
                interpolatedSteering = 0f;
            }

            if (overrideSteering)
            {
                // Avoidance takes the raw steering value, so the blend and the wall flags do not
                // apply.
                Steering = Mathf.Clamp(steerMod, -1f, 1f);
            }
            else
            {
                Steering = interpolatedSteering;
            }
        }

        // Clear radar on end
        if (TrackManager.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing)
        {
            // Slots are emptied only while racing. tiDistance and the other fields stay, but the
            // next report finds tiGameObject null and overwrites them.
            for (int i = 0; i < 6; i++)
            {
                Threats[i].tiGameObject = null;
                Threats[i].tiCollider = null;
                Threats[i].tiClosestFrontSpaceObject = null;
            }
        }

        InterestObjects.Clear();
        LaneInfo.Clear();

        // Any mode other than Recovery returns to LineFollowing, so SpeedAveraging lasts one step
        // unless it is set again.
        SetNavigationMode(GI_RaceDriverNavigationMode.LineFollowing);

        // Stored after health scaling and overrides, for the front-car limit on the next step.
        PrevSpeed = TargetSpeed;
        MinimumSpeed = -1f;
        TargetSpeedOverride = -1f;
        HandBrakeOverride = false;
    }

    /// <summary>
    /// Below the target, throttle is the shortfall divided by 30 in gears under 3 and by 15
    /// otherwise, clamped to 0..1. A shortfall of 12 in fourth gear gives 0.8. Above the target,
    /// the car coasts (returns 0) when less than 20 over a non-zero target, or under 5 mph with a
    /// zero target. Otherwise it brakes at 0.015 per mph over: 40 over gives -0.6, and full braking
    /// starts near 67 over.
    /// </summary>
    private float CalculateIdealThrottle(float currentSpeed, float targetSpeed)
    {
        float throttle;

        if (targetSpeed >= currentSpeed)
        {
            float gearSpeedDivisor = 15f;

            if (MyCar.GetCurrentGear() < 3)
            {
                gearSpeedDivisor = 30f;
            }

            throttle = Mathf.Clamp01((targetSpeed - currentSpeed) / gearSpeedDivisor);
        }
        else
        {
            if ((currentSpeed - targetSpeed) < 20f && targetSpeed != 0f || 
                currentSpeed < 5f && targetSpeed == 0f)
            {
                return 0f;
            }

            var brakingScale = (currentSpeed - targetSpeed) * 0.01500f;
            throttle = -Mathf.Clamp01(brakingScale);
        }

        return throttle;
    }

    /// <summary>
    /// Walks interfaces backward from the obstruction's section, one per loop, toward points half
    /// the gap in from the chosen wall. flipped swaps which wall is used. Each leg consumes its
    /// length from the trace distance until a leg is longer than what remains, and the point that
    /// far along it is returned. With 20 to trace and legs of 12 then 15, it returns 8 units along
    /// the second leg. After 250 interfaces it returns Vector3.zero.
    /// </summary>
    public Vector3 GetApproachVector(Vector3 targetPos, int obstructionTargetInterface, float distanceToPreempt, bool left, float space, bool flipped)
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return Vector3.zero;
        }

        Vector3 temp;
        GI_RaceTrackManager_TrackInterface tempInterface;
        var counter = 0;
        var traceDistance = distanceToPreempt;

        if (left)
        {
            while (counter < 250)
            {
                // The first step already moves to the previous interface, and index 0 wraps to the
                // last one.
                obstructionTargetInterface = obstructionTargetInterface == 0 ? TrackManager.TrackInterfaces.Count - 1 : obstructionTargetInterface - 1;
                tempInterface = TrackManager.TrackInterfaces[obstructionTargetInterface];

                if (flipped)
                {
                    temp = tempInterface.RightWallNode - tempInterface.Right * (space * 0.5f);
                }
                else
                {
                    temp = tempInterface.LeftWallNode + tempInterface.Right * (space * 0.5f);
                }

                Vector3 approachDir = temp - targetPos;
                var currDist = Vector3.Distance(temp, targetPos);

                if (currDist > traceDistance)
                {
                    return targetPos + approachDir.normalized * traceDistance;
                }
                else
                {
                    targetPos = temp;
                    traceDistance -= currDist;
                }

                counter++;
            }
        }
        else
        {
            while (counter < 250)
            {
                obstructionTargetInterface = obstructionTargetInterface == 0 ? TrackManager.TrackInterfaces.Count - 1 : obstructionTargetInterface - 1;
                tempInterface = TrackManager.TrackInterfaces[obstructionTargetInterface];

                if (flipped)
                {
                    temp = tempInterface.LeftWallNode + tempInterface.Right * (space * 0.5f);
                }
                else
                {
                    temp = tempInterface.RightWallNode - tempInterface.Right * (space * 0.5f);
                }

                Vector3 approachDir = temp - targetPos;
                float currDist = Vector3.Distance(temp, targetPos);

                if (currDist > traceDistance)
                {
                    return targetPos + approachDir.normalized * traceDistance;
                }
                else
                {
                    targetPos = temp;
                    traceDistance -= currDist;
                }

                counter++;
            }
        }

        // Reached only if 250 interfaces were walked without using up the trace distance.
        return Vector3.zero;
    }

    /// <summary>
    /// Marks the car retired, so FixedUpdate idles it in Recovery, reports the retirement to the
    /// track manager and the GUI, and starts removing the car.
    /// </summary>
    private void RetireFromRace()
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            return;
        }

        MyCar.SetFocus(false);

        TrackManager.RetireFromRace(TrackManagerID);

        DispatchGUIMessage(TrackManager.GetCompetitorInfo(TrackManagerID).GetDriverName() + " has retired from the Race!", 10f);

        RetiredFromRace = true;

        StartCoroutine(RemoveCar());
    }

    private IEnumerator RemoveCar()
    {
        // Wait for detection threats to return
        var timer = 0f;

        // Waits for interest reports to stop, for up to 60 seconds, before deactivating the car.
        while (InterestObjects.Count != 0 && timer < 60f)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// While ResettingCar is set, FixedUpdate idles the car. After interest reports stop, or 30
    /// seconds pass, the track manager resets it and the crash timer restarts.
    /// </summary>
    private IEnumerator ResetCar()
    {
        if (ConnectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
        {
            yield break;
        }

        ResettingCar = true;
        var timer = 0f;

        // Wait for detection threats to return
        while (InterestObjects.Count != 0 && timer < 30f)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        TrackManager.ResetCar(TrackManagerID);
        ResettingCar = false;
        CrashTimer = 0f;
    }

    /// <summary>
    /// Moves the current interface forward or back by at most one per call, by testing which side
    /// of each interface's vertical plane the car is on. Crossing interface 0 forward asks the
    /// track manager for a lap, and FinishedRace is set the first time it reports a finish. Falling
    /// back behind interface 0 takes a lap away.
    /// </summary>
    private void UpdateTrackPosition()
    {
        var tempLook = CurrentTarget.Look;
        tempLook.y = 0f;

        var prevLook = PreviousTarget.Look;
        prevLook.y = 0f;

        // Normals come from flattened look directions, so only horizontal position decides the
        // crossing.
        Plane nextTarget = new Plane(tempLook.normalized, CurrentTarget.Position);
        Plane prevTarget = new Plane(prevLook.normalized, PreviousTarget.Position);

        // GetSide is true once the car is past the plane in the look direction, that is, past the
        // current target.
        if (nextTarget.GetSide(CurrentPosition))
        {
            // Saved so that ComputeTargetSpeed can blend from the old interface's speed to the new
            // one.
            PrevTargetSpeed = CurrentTargetSpeed;
            PreviousTarget = CurrentTarget;
            PreviousInterfaceNum = CurrentInterfaceNum;

            // Determine laps
            if (CurrentInterfaceNum == 0 && TrackManager.IncreaseLap(TrackManagerID) && !FinishedRace)
            {
                GI_RaceTrackManager_CompetitorInfo driverInfo = TrackManager.GetCompetitorInfo(TrackManagerID);
                DispatchGUIMessage(driverInfo.GetDriverName() + 
                                   " has finished the race in " + 
                                   GI_StringUtility.FormatPosition(driverInfo.GetFinalPosition()) + 
                                   " position!", 
                                   5f);

                FinishedRace = true;
            }

            // Wraps to 0 after the last interface.
            CurrentInterfaceNum = CurrentInterfaceNum + 1 == TrackManager.TrackInterfaces.Count ? 0 : CurrentInterfaceNum + 1;
            CurrentTarget = TrackManager.GetInterface(CurrentInterfaceNum);

            CurrentTargetLook2D.x = CurrentTarget.Look.x;
            CurrentTargetLook2D.z = CurrentTarget.Look.z;
            CurrentTargetLook2D.Normalize();
        }
        else if (!prevTarget.GetSide(CurrentPosition))
        {
            if (PreviousInterfaceNum == 0)
            {
                TrackManager.DecreaseLap(TrackManagerID);
            }

            CurrentInterfaceNum = PreviousInterfaceNum;
            PreviousInterfaceNum = PreviousInterfaceNum == 0 ? TrackManager.TrackInterfaces.Count - 1 : PreviousInterfaceNum - 1;

            CurrentTarget = PreviousTarget;
            PreviousTarget = TrackManager.GetInterface(PreviousInterfaceNum);

            CurrentTargetLook2D.x = CurrentTarget.Look.x;
            CurrentTargetLook2D.z = CurrentTarget.Look.z;
            CurrentTargetLook2D.Normalize();
        }
    }

    /// <summary>
    /// Updates CurrentTargetSpeed only inside the target interface's radius of the node and leaves
    /// it unchanged farther away or for a null node. The speed keeps all but 1/SkillBias of the
    /// processed speed, plus that share times the skill factor, then blends from PrevTargetSpeed by
    /// closeness. A speed of 140 with factor 0.5 gives 100 + 20 = 120, and at three quarters of the
    /// radius the blend from 100 gives 105.
    /// </summary>
    private void ComputeTargetSpeed(GI_RaceTrackManager_RaceLineNode tarNode)
    {
        if (tarNode == null)
        {
            return;
        }

        // Space things out to account for cars in the same interface
        var nonScaledSpeed = tarNode.GetProcessedSpeed(); // The actual idea target speed
        var closeDist = Vector3.Distance(tarNode.Position, CurrentPosition);

        if (closeDist < CurrentTarget.Radius)
        {
            var offSet = nonScaledSpeed / SkillBias; // How much to scale the speed by to account for other cars and difficulty
            CurrentTargetSpeed = nonScaledSpeed - offSet + offSet * TrackManager.ComputeAdabptableAISkillFactor(TrackManagerID, SkillLevel);
            // The blend weight is 0 at the radius edge and 1 at the node, so the speed changes
            // smoothly as the car approaches.
            CurrentTargetSpeed = Mathf.Lerp(PrevTargetSpeed, CurrentTargetSpeed, 1f - closeDist / CurrentTarget.Radius);
        }
    }
    #endregion
}
