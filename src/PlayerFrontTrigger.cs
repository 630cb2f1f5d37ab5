/*
 * Tells the parent car's driver controller something is ahead, for each physics step a collider
 * stays in this trigger.
 */
using UnityEngine;

// Requires a collider to work
[RequireComponent(typeof(Collider))]

public class PlayerFrontTrigger : CarTriggerBase {
	private GI_RaceDriverController Controller;	
	
	void Start() {
		Controller = transform.parent.GetComponent< GI_RaceDriverController >();
	}
	
	void OnTriggerStay(Collider other) {	
		if(Controller == null) { return; }
		Controller.RegisterFrontThreat();
	}
}
