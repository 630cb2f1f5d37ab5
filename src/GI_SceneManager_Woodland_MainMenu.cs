/*
 * Runs the main menu backdrop as a cinematic race without the race GUI and changes track
 * conditions as the race camera cuts. Awake configures the game manager and audio volumes, and
 * Start registers CameraChange with the race camera manager. Each cut then increments
 * CameraChangeCount. The count selects a scripted look at cuts 3 and 7 and random conditions from
 * cut 8 on.
 */
using UnityEngine;
using System;


//----------------------------------------------------------------------------------------------
/**
 *	Type: Class
 */
public class GI_SceneManager_Woodland_MainMenu : MonoBehaviour {
    // ===============================================================================
    //	Private
    // ===============================================================================
    private GI_GameManager					GameManager				= null;
    
    private GI_AudioManager					AudioManager			= null;
    
    private GI_RaceTrackManager				TrackManager			= null;

    private int CameraChangeCount;
    public GI_SceneManager_Woodland_MainMenu() {
    }
	// ==============================================================================
	// Core Start Functions
	// ==============================================================================
    private void Awake() {
		CameraChangeCount			= 0;
		GameManager					= GI_GameManager.Instance;
		AudioManager				= GI_AudioManager.Instance;
		

		if ( GameManager != null )
		{
			GameManager.RenderRaceGUI						= false;
			GameManager.PlayStartSequence                   = true;
			GameManager.RaceType							= GI_GameManager_RaceType.Cinematic;
		}
		
		if ( AudioManager != null )
		{
			AudioManager.SetTrackVolume( GI_AudioTrack.Music, 1f );
			AudioManager.SetTrackVolume( GI_AudioTrack.Scene, 1f );
			// Track1 starts silent and is raised to full volume at the third camera cut.
			AudioManager.SetTrackVolume( GI_AudioTrack.Track1, 0 );
			AudioManager.PlayMusic( "Game Music 1", 3f, true );
		}
		
		
	}
    
	private void Start( ) 
	{
 		if ( !Application.isPlaying )
		{
			return;
		}
		
		TrackManager	  = GI_RaceTrackManager.Instance;		
		
		GI_RaceCameraManager RaceCameraManager	= GI_RaceCameraManager.Instance;
		if ( RaceCameraManager != null )
		{
			RaceCameraManager.RegisterCameraChangeCallback( new CameraChangeCallback( CameraChange ) );
		}
	}
    
    // ==============================================================================
	// Core Functions
	// ==============================================================================	
	public void CameraChange( )
	{
		if ( TrackManager == null )
		{
			// Cuts are not counted while there is no track manager.
			return;
		}
		
		CameraChangeCount++;
		
		if ( CameraChangeCount == 3 )
		{
			TrackManager.Weather		= GI_RaceTrackManager_Weather.Wet;
			TrackManager.Visibility		= GI_RaceTrackManager_Visibility.LightFog;
			TrackManager.TimeOfDay		= GI_RaceTrackManager_TimeOfDay.Night;
			if ( AudioManager )
			{
				AudioManager.SetTrackVolume( GI_AudioTrack.Track1, 1f );
			}
			return;
		}
		
		if ( CameraChangeCount == 7 )
		{
			if ( AudioManager != null )
			{
				AudioManager.SetTrackVolume( GI_AudioTrack.Scene, 1f );
			}
			TrackManager.Weather		= GI_RaceTrackManager_Weather.Wet;
			TrackManager.Visibility		= GI_RaceTrackManager_Visibility.Clear;
			TrackManager.TimeOfDay		= GI_RaceTrackManager_TimeOfDay.Day;
			return;
		}
		
		// Counts 1 to 6, other than 3, change nothing.
		if ( CameraChangeCount < 7 )
		{
			return;
		}
		
		// Random.Range with int arguments excludes the maximum, so each value is 0 or 1, the first
		// two members of its enum.
		int VisInt				= UnityEngine.Random.Range( 0, 2 );
		int TimeInt				= UnityEngine.Random.Range( 0, 2 );
		int WeatherInt			= UnityEngine.Random.Range( 0, 2 );
		
		TrackManager.Weather		= ( GI_RaceTrackManager_Weather )WeatherInt;
		// Visibility is only randomized from the thirteenth cut on; until then, it keeps the clear
		// setting from cut 7.
		if ( CameraChangeCount > 12 )
		{
			TrackManager.Visibility	= ( GI_RaceTrackManager_Visibility )VisInt;
		}
		TrackManager.TimeOfDay		= ( GI_RaceTrackManager_TimeOfDay )TimeInt;
	}
}
