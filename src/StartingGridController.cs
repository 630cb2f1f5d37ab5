/*
 * Trigger zone that switches AI drivers inside it to speed-averaging navigation with a minimum
 * speed, then removes itself after DestructionTime seconds.
 */
using UnityEngine;

//----------------------------------------------------------------------------------------------
/**
 *	Type: Class
 */
[RequireComponent( typeof( Collider ) )]
public class StartingGridController : MonoBehaviour {
	// ==============================================================================
	// Interface
	// ==============================================================================
	public float				MinimumSpeed				= 40f;

	/// <summary>
	/// Lifetime in seconds counted from Start; the object is destroyed on the first frame the timer
	/// passes it.
	/// </summary>
	public float				DestructionTime				= 50f;
	
	// ==============================================================================
	// Private
	// ==============================================================================
	private float				DestructionTimer			= 0f;	
	
	
    public StartingGridController() {
    }
	//---------------------------------------------------------
	// Start
	//---------------------------------------------------------
    private void Start() {
		this.gameObject.layer = LayerMask.NameToLayer( "Car Trigger" );
		
		DestructionTimer	= 0f;
	}
	

	//---------------------------------------------------------
	// Update
	//---------------------------------------------------------
	void Update( ) 
	{
		DestructionTimer	+= Time.deltaTime;
		
		if ( DestructionTimer > DestructionTime )
		{
			// Destroys the whole GameObject, so the zone and its collider are gone.
			GameObject.DestroyObject( this.gameObject );
		}
	}

	//---------------------------------------------------------
	// OnTriggerStay
	//---------------------------------------------------------
	void OnTriggerStay( Collider other )
	{
		GI_RaceDriverAIController aic	= other.transform.parent.GetComponent< GI_RaceDriverAIController >( );
		
		if ( aic == null )
		{
			return;
		}
		
		// Applied on every physics step while a car stays inside, so both settings are reasserted
		// each time.
		aic.SetNavigationMode( GI_RaceDriverNavigationMode.SpeedAveraging );
		aic.SetMinimumSpeed( MinimumSpeed );
	}
}
