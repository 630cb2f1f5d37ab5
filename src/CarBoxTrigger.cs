/*
 * Feeds an AI car's threat detection from a box trigger on a child object. Start caches the
 * parent's AI controller, Car and Rigidbody, and for each physics step a collider stays inside,
 * OnTriggerStay reports that collider's parent object to the controller. ColliderRegion chooses
 * the call, and Merge skips cars whose controller is in recovery mode.
 */
using UnityEngine;

// Requires a collider to work
[RequireComponent(typeof(Collider))]

public class CarBoxTrigger : CarTriggerBase {
	private GI_RaceDriverAIController AIController;	
	public Collider	Trigger;	
	private Car TheCar;
	private Rigidbody TheRigidBody;
	
	void Start() {
		AIController = transform.parent.GetComponent<GI_RaceDriverAIController>();
		TheCar = transform.parent.GetComponent<Car>();
		TheRigidBody = transform.parent.GetComponent<Rigidbody>();
		Trigger = GetComponent<Collider>();
	}
	
	void OnTriggerStay(Collider other) {		
		// Ignore Invalid Colliders
		if(!AIController || !AIController.enabled) { return; }
		
		// Grab a ref to the controller
		GI_RaceDriverAbstractController DC = other.transform.parent.gameObject.GetComponent<GI_RaceDriverAbstractController>();
		
		// check speed
		float speed = Vector3.Dot(TheCar.transform.forward, TheRigidBody.velocity) * GI_Math.MPSTOMPH;
		if(ColliderRegion == ThreatRegion.Front) {
			// A stopped or reversing car reports no Front or Merge threat, while Left and Right
			// register at any speed.
			if(speed < 0.00000001f) { return; }
			AIController.RegisterFrontThreat(ColliderRegion, other.transform.parent.gameObject, other, Trigger);
		}
		else if(ColliderRegion == ThreatRegion.Merge && (DC == null || DC.GetNavigationMode() != GI_RaceDriverNavigationMode.Recovery)) {
			if(speed < 0.00000001f) { return; }
			AIController.RegisterFrontThreat(ColliderRegion, other.transform.parent.gameObject, other, Trigger);
		}
		else if(ColliderRegion == ThreatRegion.Left || ColliderRegion == ThreatRegion.Right) {
			AIController.RegisterThreat(ColliderRegion, other.transform.parent.gameObject, other, Trigger);
		}
	}
}
