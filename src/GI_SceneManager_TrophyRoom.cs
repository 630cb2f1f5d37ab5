/*
 * Sets up the trophy room. Awake saves and raises the shadow distance, finds the camera waypoint
 * animator and game manager, and starts the music. Start then labels the master pillar with the
 * current tournament placement, reveals the matching prize and appends the final camera waypoint.
 * SetupTrophyPillar prepares one tournament pillar, adding its three waypoints to the animator and
 * switching its trophies and texts to the placement. Holding Escape advances the game state and
 * returns to the main menu, and OnDestroy restores the shadow distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//----------------------------------------------------------------------------------------------
/**
 *	Type: Class
 */
public class GI_SceneManager_TrophyRoom : MonoBehaviour {
	
	// ===============================================================================
	//	Interface
	// ===============================================================================
	public List< GameObject >	TrophyPillarPrefabs			= new List< GameObject >( );
	public TextMesh				SeasonStatus				= null;
	public GameObject			MasterPillar				= null;
	
	public float				TrophyPillarXOffset			= 80.0f;
	public float				TrophyPillarYOffset			= 0f;
	public float				TrophyPillarZOffset			= 10.0f;
	public float				TrophyPillarZStagger		= 10.0f;
	
	/// <summary>
	/// Camera waypoint appended in Start at FinalWaypointSpeed, only when both it and the animator
	/// exist.
	/// </summary>
	public Transform			FinalWaypointTransform		= null;
	public float				FinalWaypointSpeed			= 0.2f;
	
	
	// ===============================================================================
	//	Private
	// ===============================================================================
	private GI_CameraWaypointAnimator		Cwa			= null;
						
	private GI_GameManager					GameManager			= null;
	
	private float							CurrentShadowDistance;
	
	// ===============================================================================
	//	Core
	// ===============================================================================
	private void Awake( )
	{
		// Saved in Awake, before Start, so OnDestroy can restore the value from before this scene
		// raised it to 1000.
		CurrentShadowDistance			= QualitySettings.shadowDistance;
		QualitySettings.shadowDistance 	= 1000f;
		
		
		// check for camera waypoint controller
		Cwa								= GetComponent< GI_CameraWaypointAnimator >( );
		
		// get game manager
		GameManager						= GI_GameManager.Instance;
		
		// Start and Update check the same field, so without a game manager they do nothing either.
		if ( GameManager == null )
		{
			// test scene
			return;
		}
		
		if ( GI_AudioManager.Instance != null )
		{
			GI_AudioManager.Instance.PlayMusic( "Trophy Music", 3f, true );
		}
	}

	private void Start( ) 
	{	
		if ( GameManager == null )
		{
			// test scene
			return;
		}
		

		TextMesh text;
		int tournamentCount		= GameManager.GetTournamentCount( ); 
		// In Start, 0 means no placement: the text reads "Incomplete" and the question mark is
		// shown.
		int position			= GameManager.GetCurrentTournamentPlacement( );
		
		
		// set the master pillar
		if ( MasterPillar != null )
		{
			// set its position text
			Transform t	= MasterPillar.transform.Find( "Dynamic Text" );
			if ( t != null )
			{
				text		= t.GetComponent< TextMesh >( );
				if ( text != null )
				{
					if ( position != 0 )
					{
						text.text	= GI_StringUtility.FormatPosition( position ) + " Place";
					}
					else
					{
						text.text	= "Incomplete";
					}
				}
			}
			
			// show prize won, if any
			Transform prize	= null;
			// Case order has no effect in a C# switch: 0, 1 and 2 pick the question mark, gold and
			// silver trophy, and every other value, including 3 and negatives, shows the
			// certificate.
			switch ( position )
			{
				default:
				{
					prize	= MasterPillar.transform.Find( "Certificate" );
					if ( prize != null )
					{
						Transform place	= prize.Find( "Dynamic Text" );
						if ( place != null )
						{
							text		= place.GetComponent< TextMesh >( );
							if ( text != null )
							{
								text.text	= GameManager.GetPlayerName( );
								// The certificate is switched on only when its Dynamic Text has a
								// TextMesh, and SetActiveRecursively turns on every child beneath
								// it as well.
								SetActiveRecursively( prize.gameObject, true );
							}
						}
					}
					break;
				}
				
				case 0:
				{
					// incomplete, show question mark
					prize	= MasterPillar.transform.Find( "Question Mark" );
					if ( prize != null )
					{
						SetActiveRecursively( prize.gameObject, true );
					}
					break;
				}
				
				case 1:
				{
					// show gold trophy
					prize	= MasterPillar.transform.Find( "Trophy Gold" );
					if ( prize != null )
					{
						SetActiveRecursively( prize.gameObject, true );
					}
					break;
				}
				
				case 2:
				{
					// show silver trophy
					prize	= MasterPillar.transform.Find( "Trophy Silver" );
					if ( prize != null )
					{
						SetActiveRecursively( prize.gameObject, true );
					}
					break;
				}
			}
		}
		
		//
		//	Final Waypoint - stays fixed
		//	
		if ( FinalWaypointTransform != null && Cwa != null )
		{
			Cwa.AddWaypoint( FinalWaypointTransform, FinalWaypointSpeed );
		}
	}
	
	// ===============================================================================
	//	Implementation
	// ===============================================================================
	//----------------------------------------------------------------------------------------------
	//	[pillarObject]	Prefab object to instantiate as a tournament pillar
	//	[tournamentIndex]	tournament index for name and stage data
	private void SetupTrophyPillar( GameObject pillarObject, int tournamentIndex )
	{
		if ( GameManager == null )
		{
			// test scene
			return;
		}
		
		// get pillar transform
		Transform	t		= pillarObject.transform;
		
		// add waypoints
		Transform	t1;
		
		if ( Cwa != null )
		{
			// Three waypoints per pillar with falling speeds 0.4, 0.3 and 0.2, added in that
			// order; a missing child is passed as null.
			t1		= t.Find( "Waypoint 1" );
			Cwa.AddWaypoint( t1, 0.4f );
			t1		= t.Find( "Waypoint 2" );
			Cwa.AddWaypoint( t1, 0.3f );
			t1		= t.Find( "Waypoint 3" );
			Cwa.AddWaypoint( t1, 0.2f );
		}
		
		// update variables for which text show / trophies present
		TextMesh	text;
		// This method treats -1 as incomplete: it prints "Incomplete", keeps the question mark and
		// hides the certificate.
		int position	= GameManager.GetCurrentTournamentPlacement( );
		
		// update tournament name text
		t1				= t.Find( "Dynamic Text 1" );
		if ( t1 != null )
		{
			text		= t1.GetComponent< TextMesh >( );
			if ( text != null )
			{
				text.text	= GameManager.GetTournamentName( tournamentIndex );
			}
		}
		
		// update place name text
		t1				= t.Find( "Dynamic Text 2" );
		if ( t1 != null )
		{
			text		= t1.GetComponent< TextMesh >( );
			if ( text != null )
			{
				if ( position != -1 )
				{
					text.text	= GI_StringUtility.FormatPosition( position ) + " Place";
				}
				else
				{
					text.text	= "Incomplete";
				}
			}
		}
		
		// update mystery box flaps and goodies
		Transform g1	= t.Find( "Trophy Gold" );
		Transform g2	= t.Find( "Trophy Silver" );
		Transform g3	= t.Find( "Trophy Bronze" );
		Transform g4	= t.Find( "Certificate" );
		
		Transform mark	= t.Find( "Question Mark" );
		if ( mark && position != -1 )
		{
			mark.gameObject.SetActive( false );
		}
		
		// Trophies are only ever hidden here: each one not matching the place is switched off, and
		// the matching one keeps the state saved in the prefab.
		if ( g1 != null && position != 1 )
		{
			g1.gameObject.SetActive( false );
		}
		
		if ( g2 != null && position != 2 )
		{
			g2.gameObject.SetActive( false );
		}
		
		if ( g3 != null && position != 3 )
		{
			g3.gameObject.SetActive( false );
		}
		
		if ( g4 != null )
		{
			if ( position == -1 )
			{
				g4.gameObject.SetActive( false );
			}
			else
			{
				t1	= g4.Find( "Dynamic Text" );	
				if ( t1 != null )
				{
					text	= t1.GetComponent< TextMesh >( );
					if ( text != null )
					{
						text.text	= GameManager.GetPlayerName( );
					}
				}
			}
		}
	}
		

	//---------------------------------------------------------
	// Press ESC to return to main menu
	//---------------------------------------------------------
	private void Update( ) 
	{
		if ( GameManager != null )
		{
			if ( Input.GetKey( KeyCode.Escape ) )
			{			
				// Advances the game state before the menu is shown; GetKey is true on every frame
				// Escape is held.
				GameManager.MoveToNextStageOrTournament( );
				GameManager.ShowMainMenu( );
			}
		}
	}

	
	//---------------------------------------------------------
	// Restore any tweaked graphics settings
	//---------------------------------------------------------
	private void OnDestroy( )
	{
		QualitySettings.shadowDistance	= CurrentShadowDistance;
	}
	
	//---------------------------------------------------------
	// Helper function
	//---------------------------------------------------------
	private void SetActiveRecursively( GameObject rootObject, bool active )
	{
		rootObject.SetActive( active );
		
		// Enumerating a Transform yields direct children only, so the recursion is what reaches
		// grandchildren.
		foreach ( Transform child in rootObject.transform )
		{
			SetActiveRecursively( child.gameObject, active );
		}
	}
}
