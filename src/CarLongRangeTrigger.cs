using UnityEngine;

// Requires a collider to work
[RequireComponent(typeof(Collider))]

public class CarLongRangeTrigger : CarTriggerBase {
	private GI_RaceTrackManager			TrackManager;
	
	private GI_RaceDriverAIController	AIController;	
	private Collider					Trigger;
	private Rigidbody					MyRigidBody;
	private Transform					MyTransform;

	/// <summary>
	/// TrackManager comes from the singleton at Start. OnTriggerStay does nothing while it is
	/// missing.
	/// </summary>
	void Start() {
		TrackManager = GI_RaceTrackManager.Instance;
		MyTransform = transform;
		AIController = MyTransform.parent.GetComponent< GI_RaceDriverAIController >();
		MyRigidBody = MyTransform.parent.GetComponent< Rigidbody >();
		Trigger = GetComponent<Collider>();
	}
	
	void FixedUpdate() {
		if(AIController != null && AIController.GetConnectionStatus() == GI_RaceDriverController_ConnectionStatus.Connected) {
			// Aligns this trigger with the track section the AI targets. MyTransform.forward and
			// the local z used below therefore follow the track, not the car's heading.
			MyTransform.rotation = TrackManager.GetTrackSectionRotation(AIController.GetCurrentTarget());
		}
	}

	void OnTriggerStay(Collider other) {		
		// Ignore Invalid Colliders
		if(!AIController || !AIController.enabled || !TrackManager) { return; }
		
		// Grab a ref to the transform for easy access
		Transform trans = other.transform;
		
		// Get the other car
		GameObject go = trans.parent.gameObject;
		
		// Need its Controller
		GI_RaceDriverAbstractController DC = go.GetComponent<GI_RaceDriverAbstractController>();
		// Colliders whose parent has no driver controller are ignored.
		if(!DC) { return; }
		
		// Work out where the other car is
		Vector3 pt = MyTransform.InverseTransformPoint(trans.position);
		
		// Lane speed or lane recovery
		if(DC.GetNavigationMode() != GI_RaceDriverNavigationMode.Recovery) {
			
			// In front, store a lane speed for them
			if(pt.z > 0.0f) {
				// Only cars ahead along the track direction get a lane speed.
				AIController.RegisterLaneSpeed(go);
			}
			
		} else {
			// Work out some stuff about the tracks and drivers
			int OtherTarget = DC.GetCurrentTarget();
			int MyTarget = AIController.GetCurrentTarget();
			GI_RaceTrackManager_TrackInterface otherInterface = TrackManager.TrackInterfaces[OtherTarget];
			GI_RaceTrackManager_TrackInterface myInterface = TrackManager.TrackInterfaces[MyTarget];
			
			// Track sections must be facing same way
			float dot = Vector3.Dot(otherInterface.Look, myInterface.Look);
			// A negative dot means the two target sections point more than 90 degrees apart.
			if(dot < 0.0f) { return; }
			
			// Velocities must be aligned with my forwards	
			float mySpeed = Vector3.Dot(MyTransform.forward, MyRigidBody.velocity);
			// The other car's parent must carry a Rigidbody.
			float otherSpeed = Vector3.Dot(MyTransform.forward, trans.parent.GetComponent<Rigidbody>().velocity);
			// Register only while closing in: this car must be strictly faster along the track
			// direction.
			if(mySpeed <= otherSpeed) { return; }
			
			// Must be ahead of me
			dot = Vector3.Dot(MyTransform.forward, (trans.position - MyTransform.position).normalized);
			// 0.5 is cos 60 degrees, so the other car must lie within 60 degrees of the track
			// direction.
			if(dot < 0.5f) { return; }
			
			// All checks done, add it!
			AIController.RegisterThreat(ColliderRegion, go, other, Trigger);	
		}
	}
}
