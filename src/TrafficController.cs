/*
 * Drives one traffic vehicle each physics step by setting its velocity and rotation directly. It
 * takes the vector that TrackBuilder returns for this transform and judges its length and whether
 * it points behind the vehicle's travel direction. From that it either returns the vehicle to its
 * TrafficBuilder, runs it, or parks it. A running vehicle sets its speed from a forward raycast
 * and, when steering is enabled, turns toward successive lane positions that TrackBuilder gives
 * for its tile. The tile index comes from the UpdateTrackTileIndex on the same object.
 */
using UnityEngine;
using System.Collections;

public class TrafficController : MonoBehaviour {

	private UpdateTrackTileIndex trackRef;

    public float MaxSpeed = 30;

    public float YOffset;
    public WheelCollider[] FrontWheels = new WheelCollider[2];

    public Quaternion TargetRotation;
    public Vector3 EulerAngles;

    [HideInInspector] public int VehicleType;
    private int currentPositonIndex;
    private Rigidbody rigidBody;
    private Vector3 heading;
    private float distanceToPlayerCar;
    /// <summary>
    /// Set each step to -1 for WrongWay and 1 otherwise. It flips transform.forward only in the
    /// dot-product tests, not in the velocity.
    /// </summary>
    private int directionFactor = 1;
    [HideInInspector] public UpdateTrackTileIndex PlayerTrackRef;
    [HideInInspector] public TrafficDirections Direction;
    [HideInInspector] public TrafficBuilder trafficMngr;
    [HideInInspector] public int LineNumber;

    private int lastTileIndex = -1;
    private Ray leftRay = new Ray();
    private Ray rightRay = new Ray();
    private Ray forwardRay = new Ray();

    /// <summary>
    /// Current steering target; Vector3.zero means there is none, which triggers a fetch.
    /// </summary>
    private Vector3 nextPosition;
    private float rotationSpeed;
	void Start () {
		
		trackRef = this.GetComponent<UpdateTrackTileIndex>();

        rigidBody = GetComponent<Rigidbody>();
        rigidBody.Sleep();
        nextPosition = Vector3.zero;
    }

    private int i;
    void FixedUpdate()
    {
        heading = TrackBuilder.Instance.GetDirectionTowardsPlayerCar(transform);

        distanceToPlayerCar = heading.magnitude;
        if (Direction == TrafficDirections.WrongWay)
        {
            directionFactor = -1;
        }
        else
        {
            directionFactor = 1;
        }
        // Removal needs both conditions: a negative dot product with the signed forward, and a
        // length beyond DisableTrafficAtDistance. A far vehicle whose dot product is not negative
        // falls through to the other branches.
        if (Vector3.Dot(heading.normalized, transform.forward * directionFactor) < 0 &&
            distanceToPlayerCar > trafficMngr.DisableTrafficAtDistance)
        {
            rigidBody.interpolation = RigidbodyInterpolation.None;
            rigidBody.Sleep();
            
            trafficMngr.RemoveVehicle(gameObject);
        }
        else if (distanceToPlayerCar < trafficMngr.EnableTrafficAtDistance || Direction == TrafficDirections.WrongWay)
        {
            // Reached inside EnableTrafficAtDistance, and always for WrongWay vehicles that were
            // not removed.
            if (rigidBody.IsSleeping())
            {
                rigidBody.WakeUp();
            }

            // setting velocity

            forwardRay.origin = transform.position + new Vector3(0, 0.7f, 0);
            forwardRay.direction = transform.forward;

            RaycastHit hit;
            // Casts 8 units ahead, from 0.7 above the pivot, against LayerForRayCast. A Car-layer
            // hit stops a NormalWay vehicle and leaves a WrongWay one at its current velocity. A
            // hit on any other layer copies that body's velocity, so the collider needs a
            // Rigidbody. With no hit, the vehicle goes back to MaxSpeed.
            if (Physics.Raycast(forwardRay, out hit, 8, trafficMngr.LayerForRayCast.value))
            {
                if (hit.collider.gameObject.layer == LayerMask.NameToLayer("Car") && Direction == TrafficDirections.NormalWay)
                {
                    rigidBody.velocity = Vector3.zero;
                }
                else if (hit.collider.gameObject.layer != LayerMask.NameToLayer("Car"))
                {
                    rigidBody.velocity = hit.rigidbody.velocity;
                }
            }
            else
            {
                rigidBody.velocity = transform.forward * MaxSpeed;

            }
            // Interpolation is on only within 30 units of distance.
            if (distanceToPlayerCar < 30)
            {
                rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
            }
            else
            {
                rigidBody.interpolation = RigidbodyInterpolation.None;
            }
            // setting velocity ends



            if (trafficMngr.SteeringEnabled)
            {
                lastTileIndex = trackRef.TrackTileIndex;
                // Fetches a new target when there is none, or when the current one lies behind the
                // signed forward. GetNextLinePosition also advances currentPositonIndex through
                // its out parameter.
                if (nextPosition == Vector3.zero ||
                    Vector3.Dot(transform.forward * directionFactor, nextPosition - transform.position) < 0)
                {

                    nextPosition = TrackBuilder.Instance.GetNextLinePosition(trackRef.TrackTileIndex, LineNumber, currentPositonIndex, out currentPositonIndex);

                }

                // A zero result from GetNextLinePosition means no target, so the heading is left
                // unchanged.
                if (nextPosition != Vector3.zero)
                {
                    Vector3 targetDir = nextPosition - transform.position;




                    // Turn step in radians is speed divided by remaining distance, times
                    // deltaTime. For example, 20 units/s toward a point 10 units away with
                    // deltaTime 0.02 gives 0.04 rad, so closer targets turn the vehicle faster.
                    float step = (rigidBody.velocity.magnitude / targetDir.magnitude) * Time.deltaTime;

                    // A zero magnitude delta keeps the result at the unit length of
                    // transform.forward.
                    Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0F);
                    Debug.DrawRay(transform.position, newDir, Color.red);

                    transform.rotation = Quaternion.LookRotation(newDir);
                }
            }
        }
        else
        {

            // Far NormalWay vehicles that were not removed are parked only when 5-unit rays to
            // both sides hit nothing on LayerForRayCast; otherwise they keep their current state.
            leftRay.origin = transform.position + new Vector3(0, 0.7f, 0);
            leftRay.direction = transform.right * -1;

            rightRay.origin = transform.position + new Vector3(0, 0.7f, 0);
            rightRay.direction = transform.right;

            if (!Physics.Raycast(leftRay, 5f, trafficMngr.LayerForRayCast.value) &&
               !Physics.Raycast(rightRay, 5f, trafficMngr.LayerForRayCast.value))
            {
                rigidBody.velocity = Vector3.zero;

                rigidBody.interpolation = RigidbodyInterpolation.None;
                rigidBody.Sleep();
            }
        }
    }

    void UpdateOld()
    {
        if (trackRef.TrackTileIndex - PlayerTrackRef.TrackTileIndex >= 0 &&
            trackRef.TrackTileIndex - PlayerTrackRef.TrackTileIndex <= 2)
        {
            if (rigidBody.IsSleeping())
            {
                rigidBody.WakeUp();
            }
            rigidBody.velocity = transform.forward * MaxSpeed;

            if (trackRef.TrackTileIndex == PlayerTrackRef.TrackTileIndex)
            {
                rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
            }
            else if (rigidBody.interpolation == RigidbodyInterpolation.Interpolate)
            {
                rigidBody.interpolation = RigidbodyInterpolation.None;
            }
        }
        else if (PlayerTrackRef.TrackTileIndex - trackRef.TrackTileIndex > 1)
        {
            if (trafficMngr != null)
            {
                rigidBody.interpolation = RigidbodyInterpolation.None;
                rigidBody.Sleep();

                trafficMngr.RemoveVehicle(gameObject);
            }
        }
        else if (trackRef.TrackTileIndex - PlayerTrackRef.TrackTileIndex > 2)
        {
            rigidBody.velocity = Vector3.zero;
        }
    }

    IEnumerator MoveRight()
    {
        Vector3 targetPositon = transform.position + transform.right * 5;
        while (transform.position != targetPositon)
        {
            Debug.DrawLine(transform.position, targetPositon);
            transform.Translate(targetPositon * Time.deltaTime);
            yield return null;
        }

        yield return null;
    }
    IEnumerator MoveLeft()
    {
        Vector3 targetPositon = transform.position + transform.right * -5;
        while (transform.position != targetPositon)
        {
            Debug.DrawLine(transform.position, targetPositon);
            transform.Translate(targetPositon * Time.deltaTime);
            yield return null;
        }

        yield return null;
    }
}
