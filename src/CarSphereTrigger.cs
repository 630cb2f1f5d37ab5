using UnityEngine;

// Requires a collider to work
[RequireComponent(typeof(Collider))]

public class CarSphereTrigger : CarTriggerBase {
	private GI_RaceDriverAbstractController MyController;	
	private Collider MyTrigger;
	private Transform MyTransform;
	
	void Start() {
		// Needs a layer named "Car Trigger". NameToLayer returns -1 when it does not exist.
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
		MyTransform = transform;
		MyController = MyTransform.parent.GetComponent<GI_RaceDriverAbstractController>();
		MyTrigger = GetComponent<Collider>();
	}
	
	void OnTriggerStay(Collider other) {		
		// Ignore Invalid Colliders
		if(!MyController) { return; }
		
		// Grab a ref to the controller
		GI_RaceDriverAbstractController OtherController = other.transform.parent.gameObject.GetComponent<GI_RaceDriverAbstractController>();
		// Colliders whose parent has no driver controller are ignored.
		if(!OtherController) { return; }
		
		// I'm an AI extend my jurisdiction
		if(MyController.GetType() == typeof(GI_RaceDriverAIController)) {	
			// Register the threat
			((GI_RaceDriverAIController)MyController).RegisterInterest(other.transform.parent.gameObject, other, MyTrigger);
		}
		
		// ** This next section of code makes recovering AI speed up close to collision to kto it use oncoming lanes.
		// If I'm not recovering or the other car is not an AI I can't do anything, so exit
		if(MyController.GetNavigationMode() != GI_RaceDriverNavigationMode.Recovery) { return; }
		// Exact type comparison, so subclasses of the AI controller do not qualify.
		if(OtherController.GetType() != typeof(GI_RaceDriverAIController)) { return; }
		
		// I can only assert priority is the car is in front of me
		Transform OtherTransform = other.transform.parent;
		// This car's position in the other car's frame. The code continues only when this car is
		// level with or ahead of the other car along its forward axis.
		Vector3 pt = OtherTransform.InverseTransformPoint(MyTransform.position);
		if(pt.z < 0.0f) { return; }
		
		// I'm on an intersect course with a normal car, so manage speed
		((GI_RaceDriverAIController)OtherController).SetNavigationMode(GI_RaceDriverNavigationMode.SpeedAveraging);		
	}
}
