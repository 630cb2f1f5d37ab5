using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so each entry of BrakeLightList can be edited in the Inspector. The Light behind
/// the property is a private field without SerializeField, so it is never saved and must be
/// assigned at runtime.
/// </summary>
[System.Serializable]
public class CarBrakeLightInfo
{
	public Light Light    { get { return _Light; } set { _Light = value; } }
	private Light _Light;

	public LightType Type = LightType.Point;

	public Vector3 LocalPosition = Vector3.zero;

	/// <summary>
	/// On and Off pairs give two intensity and range settings for the same light.
	/// </summary>
	public float OnIntensity = 8.0f;
	public float OnRange = 8.0f;

	public float OffIntensity = 2.0f;
	public float OffRange = 2.0f;

	public Color LightColor = Color.red;
}

/// <summary>
/// Per-car physics, damage and lighting state. Other scripts query speed, position, gear and focus
/// through the accessors below.
/// </summary>
public class Car : MonoBehaviour {

	// Wheel variables
	private class Wheel {
		public WheelCollider	collider;		// Wheel collider
		public Transform		wheelGraphic;	// This wheels wheel mesh
		public Transform		tireGraphic;	// This wheels tire mesh
		public bool				frontWheel;		// Is a front wheel
		public bool				rearWheel;		// Is a rear wheel

		// Skidmarking variables
		public int				lastSkidmark = -1;					// The last skidmark for the wheel
		public Vector3			lastEmitPosition = Vector3.zero;	// Position of last emitted skid smoke
		/// <summary>
		/// Time.time is read whenever a Wheel is constructed, so Wheels must be created while the
		/// game is running and not from a MonoBehaviour field initializer.
		/// </summary>
		public float			lastEmitTime = Time.time;			// Time of last smoke effect emission
		// Wheel physics variables
		public Vector3			wheelVelo = Vector3.zero;			// Velocity of wheel
		public Vector3			groundSpeed = Vector3.zero;			// The speed of the object the wheel is touching
	}

	// Wheel components
	public Transform[]		frontWheels;	// The graphics for the front wheels
	public Transform[]		rearWheels;		// The graphics for the back wheels
	private WheelFrictionCurve	forwardsWFC;	// Used to alter forwardslip for handbraking
	private WheelFrictionCurve	sidewaysWFC;	// Used to alter sideways friction for recovery
	private WheelFrictionCurve	brakeWFC;		// Used to alter forwards slip for braking
	private WheelFrictionCurve	handbrakeWFC;	// Used to alter rear sideways slip during handbrake
	private WheelFrictionCurve	handbrakeFWFC;	// Used to alter rear forwards slip during handbrake

	private Wheel[]				wheels;			// Array to store wheels
	private float				wheelCount;		// The number of wheels
	private float				wheelRadius = 0.4f;		// The distance between the wheels and the outside of the tire

	// Suspension variables
	public float				suspensionRange = 0.1f;			// The travel distance of the suspension
	/// <summary>
	/// Front spring stiffness is twice the rear: 18500 against 9250.
	/// </summary>
	public float				suspensionDamper = 50f;			// How much damping the vehicle has
	public float				suspensionSpringFront = 18500f;	// The front wheels' suspension force
	public float				suspensionSpringRear = 9250f;	// The back wheels' suspension force

	public float				SlipFactor = 0.7f;				// Percentage of slip for AI controller

	public AnimationCurve		EngineTorqueCurve;		// Engine torque curve

	private float				throttle;				// Recieve input throttle and store here for script
	private float				steer;					// Recieve input steer and store here for script
	private bool				handbrake;				// Is the handbrake on?
	private float				gearChange;				// Gear changes. - for down, + for up
	private int					launchHelper;			// Helps keep the racing throttle levels when using steering wheel or automatic transmission
	private bool				canSteer = false;		// Is the car allowed to steer?
	private bool				canDrive = false;		// Is the car allowed to drive?
	private bool				isSlipping = false;		// For front triggers

	// Recovery variables
	public int					maximumTurn = 30;		// Max turn amount to regain control
	public int					minimumTurn = 12;		// Min turn amount to regain control

	public Transform			centerOfMass;			// The center of mass of the car

	// Low speed handling variables
	private float				sidewaysStiffnessOverride = -1;	// If not -1, then this value will be used for the wheels' sideways stiffness

	// Transmission Variables
	private int					currentGear = 0;		// The current gear the car is using
	public float				transmissionEfficiency = 0.7f;	// The percentage of power sent to the wheels

	// Gear changing
	public float[]				gearRatios = new float[] { 2.30f, 1.78f, 1.30f, 1f, 0.74f, 0.50f };
	// Throttle limiting in each gear, prevents peeling out
	public float[]				gearThrottleLimiting = new float[] { 0.2f, 0.2f, 0.2f, 1f, 1f, 1f };
	// Speed, in Mph, to change up
	public float[]				autoRPMChangeUp = new float[] { 3000, 3000, 3000, 3000, 4500 };
	// Differential ratio
	public float				diffRatio = 3.42f;

	public float				frontalArea = 2f;
	public float				sideAreaMultiplier = 3f;
	public float				coefDrag = 0.25f;
	public float				coefRollingResistance = 0.01f;
	public float				coefEngineBraking = 0.54f;
	public float				brakeTorque = 1000f;
	public float				topSpeed = 180f;

	/// <summary>
	/// Starts at 1000 rather than zero.
	/// </summary>
	private float				rpm = 1000f;

	// car health
	public float SteeringHealth		= 100.0f;
	public float EngineHealth		= 100.0f;
	public float BrakingHealth		= 100.0f;

	// Body models
	public GameObject[]			RearBodyModels;		// Array of rear body models
	public GameObject[]			FrontBodyModels;	// Array of front body models
	public GameObject[]			LeftDoorModels;		// Array of left door models
	public GameObject[]			RightDoorModels;	// Array of right door models

	// Lighting models
	public GameObject[]			RearLightModels;		// The car's taillight models
	public GameObject[]			FrontLightModels;		// The car's headlight models
	private int					RearDamageIndex = 0;	// Current rear model
	private int					FrontDamageIndex = 0;	// Current front model
	private int					LeftDamageIndex = 0;	// Current left model
	private int					RightDamageIndex = 0;	// Current right model

	// Skidmarks
	private Skidmarks			skidmarks;		// Pointer to the skidmarking system
	private ParticleEmitter		skidSmoke;		// Pointer to skid smoke system
	private float[]				skidmarkTime;   // When last skidmark created

	// Sound
	private SoundController		MySoundController;	// Pointer to sound controller

	// Physics
	private Rigidbody			MyRigidBody;	// Pointer to car's rigid body
	private Transform			MyTransform;	// Pointer to car's transform

	// Controller Variables
	private GI_RaceDriverAbstractController InputController;	// The driver/AI input controller
	private Material			BrakeLightsMaterial;
	private Material			HeadLightsMaterial;

	private GI_RaceTrackManager TrackManager;
	private GI_RaceTrackManager_TimeOfDay TimeOfDay;
	private GI_RaceTrackManager_Visibility Visibility;
	
	private List<GameObject>	LightGameObjects = new List<GameObject>();
	public List<CarHeadLightInfo> HeadLightList = new List<CarHeadLightInfo>();
	public List<CarBrakeLightInfo> BrakeLightList = new List<CarBrakeLightInfo>();

	public Color				BrakeLightsMaterial_VMColor = Color.red;			// Off - V = 0
	private float				BrakeLightsMaterial_OffIntensity = 10.0f;			// Off - V = 0
	private bool				BrakeLightsOn = false;

	public Color				HeadLightsMaterial_VMColor = Color.white;		// Off - V = 0

	private GI_RaceDriverController_GearStatus gearStatus;
	private Drivetrain drivetrain;

	private bool ThrottleDisabled = false;

	private bool Focus = false;
	
	// Called when the car is turned on
	void Start () {

		// Connect to our components
		MyTransform = GetComponent< Transform >();
		// Fields are only filled here. GetCurrentMPH and GetPosition dereference them, so they
		// throw if called before Start or if the object has no Rigidbody.
		MyRigidBody = GetComponent< Rigidbody >();
		drivetrain = GetComponent< Drivetrain >();
	}

	// Report our health state
	public void GetHealth(out float steeringHealth, out float engineHealth, out float brakingHealth) {
		steeringHealth = 1.0f;
		brakingHealth = 1.0f;
		engineHealth = 1.0f;
	}
	
	// Return the forward speed in MPH
	public float GetCurrentMPH() {
		// Signed speed along the car's forward axis, so reversing gives a negative value.
		// 2.2369363 converts metres per second to miles per hour, e.g. 10 m/s gives about 22.37
		// mph.
		return Vector3.Dot(MyRigidBody.velocity, MyTransform.forward) * 2.2369363f;
	}
	
	// Return the top speed
	public float GetTopSpeed() {
		return topSpeed;
	}

	// Return the position of the car
	public Vector3 GetPosition() {
		return MyTransform.position;
	}

	// Set car's focus
	public void SetFocus(bool focus) {
		// Only stores the flag. Nothing in this class reads it except HasFocus.
		Focus = focus;
	}

	// Is car in focus
	public bool HasFocus() {
		return Focus;
	}
	
	public int GetCurrentGear() {
		// Without a Drivetrain component, callers always see gear 1.
		if (drivetrain == null) { return 1; }
		return drivetrain.gear;
	}
}
