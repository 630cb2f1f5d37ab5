/*
 * Trigger zone that sets the minimum speed of AI drivers inside it to MinSpeedOverride and
 * destroys itself after DestructionInSeconds, by default 20 seconds.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------
/**
 *	Type: Class
 */
[RequireComponent( typeof( Collider ) )]
public class TimedTrafficDiffuseZone : MonoBehaviour {
	
	// ==============================================================================
	// Interface
	// ==============================================================================
	public float				MinSpeedOverride			= 50f;
	
	/// <summary>
	/// Lifetime counted by timer from Start; the object is destroyed once timer exceeds it.
	/// </summary>
	public float				DestructionInSeconds		= 20f;
	
	
	// ==============================================================================
	// Implementation
	// ==============================================================================
	private float				timer;
	
	
    public TimedTrafficDiffuseZone() {
    }
	//---------------------------------------------------------
	// Start
	//---------------------------------------------------------
    private void Start() {
		// Moves the zone onto the "Car Trigger" layer, so that layer's collision settings decide
		// what it touches.
		this.gameObject.layer = LayerMask.NameToLayer( "Car Trigger" );
		
		timer = 0f;
	}

	//---------------------------------------------------------
	// Update
	//---------------------------------------------------------
	void Update( ) 
	{
		timer += Time.deltaTime;
		
		if ( timer > DestructionInSeconds )
		{
			GameObject.Destroy( this.gameObject );
		}
	}
	//---------------------------------------------------------
	// OnTriggerStay
	//---------------------------------------------------------
	void OnTriggerStay( Collider other )
	{
		// Only colliders whose parent carries an AI controller are affected; the speed is set
		// again on each physics step the car stays in.
		GI_RaceDriverAIController aic	= other.transform.parent.GetComponent< GI_RaceDriverAIController >( );
		
		if ( aic == null )
		{
			return;
		}
		
		aic.SetMinimumSpeed( MinSpeedOverride );
	}
}
