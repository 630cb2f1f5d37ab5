/*
 * Permanent trigger zone that sets the minimum speed of every AI driver inside it to
 * MinSpeedOverride on each physics step.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------
/**
 *	Type: Class
 */
[RequireComponent( typeof( Collider ) )]
public class TrafficDiffuseZone : MonoBehaviour {
	
	// ==============================================================================
	// Interface
	// ==============================================================================
	public float				MinSpeedOverride			= 50f;
	
	
    public TrafficDiffuseZone() {
    }
	//---------------------------------------------------------
	// Start
	//---------------------------------------------------------
    private void Start() {
		// The "Car Trigger" layer decides which colliders reach this trigger.
		this.gameObject.layer = LayerMask.NameToLayer( "Car Trigger" );
	}
	//---------------------------------------------------------
	// OnTriggerStay
	//---------------------------------------------------------
	void OnTriggerStay( Collider other )
	{
		// The controller is fetched from the parent of the touching collider; cars without one
		// pass through unaffected.
		GI_RaceDriverAIController aic	= other.transform.parent.GetComponent< GI_RaceDriverAIController >( );
		
		if ( aic == null )
		{
			return;
		}
		
		aic.SetMinimumSpeed( MinSpeedOverride );
	}
}
