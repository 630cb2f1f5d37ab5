// Stand-in for the UnityCar vehicle-physics package: a plain stand-in, not the real package. Only the
// members the game calls. The driver's inputs sit on a CarController (AxisCarController on the car
// prefab); Drivetrain turns them plainly into forward speed and turning of the car's Rigidbody; Axles
// lists the wheels, which stand on the ground while the car is upright; CarDynamics keeps the
// skidmark system; Skidmarks is only a component.
using UnityEngine;

// The driver's inputs: throttle, brake and handbrake 0..1, steering -1 (left) .. 1 (right).
public class CarController : MonoBehaviour
{
    public float throttle;
    public float brake;
    public float handbrake;
    public float steering;
}

// The controller the car prefabs carry; whoever drives the car writes its inputs.
public class AxisCarController : CarController
{
}

// Engine and gearbox: each physics step it reads the CarController on the same object and moves the car.
public class Drivetrain : MonoBehaviour
{
    // The engine's power in horse-power; the acceleration at full throttle is maxPower * accelerationPerHP.
    public float maxPower = 200f;
    // Acceleration (m/s^2) each horse-power gives at full throttle.
    public float accelerationPerHP = 0.04f;
    // Speed (m/s) up to which the engine pushes; other forces (e.g. nitro) may carry the car beyond it.
    public float topSpeed = 70f;
    // Slowing (m/s^2) at full brake, at full handbrake, and with no input (drag and rolling).
    public float brakeDeceleration = 15f;
    public float handbrakeDeceleration = 10f;
    public float dragDeceleration = 0.5f;
    // Turning rate (degrees per second) at full steering, reached from steerFullRateSpeed (m/s) upwards;
    // below that speed the rate grows with speed, and a car at rest does not turn.
    public float maxSteerRate = 45f;
    public float steerFullRateSpeed = 10f;
    // The gearbox: forward gears share the speeds up to topSpeed evenly; rpm runs idle..max in each gear.
    public int gears = 6;
    public float idleRPM = 800f;
    public float maxRPM = 7000f;

    // Forward speed in m/s, engine revolutions per minute, and the engaged gear (0 at rest, else 1..gears).
    public float velo;
    public float rpm;
    public int gear;

    private CarController carController;
    private Rigidbody body;

    void Start()
    {
        carController = GetComponent<CarController>();
        body = GetComponent<Rigidbody>();
        rpm = idleRPM;
    }

    void FixedUpdate()
    {
        float deltaTime = Time.fixedDeltaTime;
        float throttle = Mathf.Clamp01(carController.throttle);
        float brake = Mathf.Clamp01(carController.brake);
        float handbrake = Mathf.Clamp01(carController.handbrake);
        float steering = Mathf.Clamp(carController.steering, -1f, 1f);

        // Start from the speed the car has now, so pushes from elsewhere (nitro, collisions) are kept.
        Vector3 forward = transform.forward;
        Vector3 oldVelocity = body.velocity;
        velo = Vector3.Dot(oldVelocity, forward);

        // The engine pushes only up to topSpeed; it never takes away speed the car already has.
        if (throttle > 0f && velo < topSpeed)
        {
            velo = Mathf.Min(velo + maxPower * accelerationPerHP * throttle * deltaTime, topSpeed);
        }
        float slowing = brake * brakeDeceleration + handbrake * handbrakeDeceleration + dragDeceleration;
        velo = Mathf.MoveTowards(velo, 0f, slowing * deltaTime);

        // Steering turns the car about the up axis, faster with speed up to the full rate.
        float steerRate = maxSteerRate * steering * Mathf.Clamp01(Mathf.Abs(velo) / steerFullRateSpeed);
        if (velo < 0f)
        {
            steerRate = -steerRate;
        }
        if (steerRate != 0f)
        {
            transform.rotation = Quaternion.AngleAxis(steerRate * deltaTime, Vector3.up) * transform.rotation;
        }

        // Move along the new forward direction; sideways slip is lost, vertical motion (falling) is kept.
        Vector3 velocity = transform.forward * velo;
        velocity.y += oldVelocity.y - Vector3.Dot(oldVelocity, forward) * forward.y;
        body.velocity = velocity;

        UpdateGearbox(throttle);
    }

    private void UpdateGearbox(float throttle)
    {
        float speed = Mathf.Abs(velo);
        int gearCount = Mathf.Max(1, gears);
        float gearSpan = Mathf.Max(0.01f, topSpeed / gearCount);

        if (speed < 0.1f && throttle <= 0f)
        {
            gear = 0;
            rpm = idleRPM;
            return;
        }

        gear = Mathf.Min(gearCount, 1 + (int)(speed / gearSpan));
        float inGear = Mathf.Clamp01((speed - (gear - 1) * gearSpan) / gearSpan);
        rpm = Mathf.Lerp(idleRPM, maxRPM, inGear);
    }

}

// A wheel of the car; it stands on the ground while the car is upright.
public class Wheel : MonoBehaviour
{
    public bool onGroundDown
    {
        get { return transform.root.up.y > 0.5f; }
    }
}

// The car's axles: all its wheels, the Wheel components in the car's children.
public class Axles : MonoBehaviour
{
    public Wheel[] allWheels;

    void Awake()
    {
        allWheels = GetComponentsInChildren<Wheel>();
    }
}

// The car's handling; here it only keeps the skidmark system the track hands it.
public class CarDynamics : MonoBehaviour
{
    public Skidmarks skidmarks;
}

// The skidmark drawing system: only a component here.
public class Skidmarks : MonoBehaviour
{
}
