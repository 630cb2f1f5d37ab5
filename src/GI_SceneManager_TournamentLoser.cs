/*
 * Drives the results screen for a lost tournament. Start raises the shadow distance (OnDestroy
 * restores it), fills the header, footer, tournament name, trophy and recipient texts from the
 * game manager, and lays out the first six race photos. After that, the camera waypoint animator
 * steers everything through WaypointChanged. Waypoint 2 starts the timed reveal of place stamps,
 * waypoint 3 pages on to the next six stages, and waypoint 6 returns to the first six.
 * StageDisplayBase and CorkBoardSide are shared by these steps and must be set before
 * PopulateBoard runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------------------------------
/**
 *	Type: Class
 */
public class GI_SceneManager_TournamentLoser : MonoBehaviour {
	// ===============================================================================
	//	Interface
	// ===============================================================================
	public List<Texture2D>			TrackPhotos				= new List<Texture2D>();
	/// <summary>
	/// Two sets of MaxPhotosAtOnce slots: indices 0–5 for CorkBoardSide 0 and 6–11 for side 1; each
	/// filled slot needs a Renderer and a child "Photo Overlay Text" with a TextMesh.
	/// </summary>
	public List<GameObject>			Photographs				= new List<GameObject>();
	
	public List<TextMesh>			LeftCorkBoardHeaderText	= new List<TextMesh>();
	public Transform				LeftCorkBoard			= null;
	
	public Transform				HeaderTextTransform		= null;
	public Transform				FooterTextTransform		= null;
	
	public TextMesh					TournamentName			= null;
	public TextMesh					Trophy					= null;
	public TextMesh					Recipient				= null;
	
	
	
	// ===============================================================================
	//	Private
	// ===============================================================================
	private	GI_GameManager			GameManager				= null;
	
	/// <summary>
	/// Shadow distance from before Start raised it to 1000; OnDestroy writes it back.
	/// </summary>
	private float					CurrentShadowDistance;
	
	private int						StageCount				= 0;
	/// <summary>
	/// Zero-based stage shown in the first slot of the current set; paging adds MaxPhotosAtOnce,
	/// e.g. 0 then 6 for eight stages.
	/// </summary>
	private int						StageDisplayBase		= 0;
	
	/// <summary>
	/// Selects the header and photo set being filled; toggles between 0 and 1 each time the board
	/// turns.
	/// </summary>
	private int						CorkBoardSide			= 0;
	
	private GI_CameraWaypointAnimator	Cwa					= null;
	
	private int						MaxPhotosAtOnce			= 6;
	
	private	bool					Loading					= false;
	
	
	// ===============================================================================
	//	Core
	// ===============================================================================
	private void Start( ) 
	{
		// increase shadow distance
		CurrentShadowDistance = QualitySettings.shadowDistance;
		QualitySettings.shadowDistance	= 1000f;
		
		// get camera waypoint controller
		Cwa	= GetComponent< GI_CameraWaypointAnimator >( );
		if ( Cwa != null )
		{
			Cwa.RegisterCameraWaypointChangeCallback( new CameraWaypointAnimatorCallback( WaypointChanged ) );
		}

		GameManager	= GI_GameManager.Instance;
		if ( GameManager == null )
		{
			return;
		}
		
		if ( GI_AudioManager.Instance != null )
		{
			GI_AudioManager.Instance.PlayMusic( "Game Music 4", 1f, true );
		}
		
		// populate the header and footer to match state of game
		StageCount			= GameManager.GetCurrentStageCount( );
		
		if ( HeaderTextTransform )
		{
			TextMesh text = HeaderTextTransform.GetComponent< TextMesh >( );
			if ( text != null )
			{
				text.text	= GameManager.GetCurrentTournamentName( );
			}
		}
		
		if ( FooterTextTransform )
		{
			TextMesh text = FooterTextTransform.GetComponent< TextMesh >( );
			if ( text != null )
			{
				text.text	= "Loser : You";
			}
		}
		
		if ( TournamentName )
		{
			TournamentName.text	= GameManager.GetCurrentTournamentName( );
		}
		
		if ( Trophy )
		{
			Trophy.text			= "Tournament Effort";
		}

		if ( Recipient )
		{
			Recipient.text		= GameManager.GetPlayerName( );
		}
		
		// populate the first board
		PopulateBoard( );
	}
	
	
	// ===============================================================================
	//	Implementation
	// ===============================================================================
	//----------------------------------------------------------------------------------------------
	/**
	 *	Chooses photos from the current tournament and puts them onto the cork board.
	 */
	 private void PopulateBoard( )
	 {
		if ( CorkBoardSide	< LeftCorkBoardHeaderText.Count )
		{
			if ( LeftCorkBoardHeaderText[ CorkBoardSide ] != null )
			{
				// The header shows the 1-based stage range, capped at StageCount: eight stages
				// with base 6 read "Stages 7-8".
				LeftCorkBoardHeaderText[ CorkBoardSide ].text = "Tournament Results: Stages " + ( StageDisplayBase + 1 ) + "-" +  Mathf.Min( StageCount, StageDisplayBase + MaxPhotosAtOnce );
			}
		}
		
		// First slot of the current set, e.g. 6 for side 1; if the list is too short for that set,
		// nothing is laid out.
		int photoIndex	= CorkBoardSide * MaxPhotosAtOnce;
		if ( photoIndex >= Photographs.Count )
		{
			return;
		}
		
		int count		= 0;
		for ( int index = photoIndex; index < photoIndex + MaxPhotosAtOnce; index++ )
		{
			// count + StageDisplayBase is the zero-based stage; slots past the last stage are
			// hidden, so with eight stages and base 6 only the first two stay visible.
			if ( count + StageDisplayBase >= StageCount && Photographs[ index ] != null )
			{
				Photographs[ index ].SetActive( false );
			}
			else if ( Photographs[ index ] != null )
			{
				string PhotoString = GameManager.GetRacePhotoString( GameManager.GetCurrentTournament( ), count + StageDisplayBase );
				Photographs[ index ].SetActive( true );
				if ( PhotoString != null )
				{
					foreach ( Texture2D tex in TrackPhotos )
					{
						if ( tex.name == PhotoString )
						{
							Photographs[ index ].GetComponent< Renderer >( ).material.SetTexture( "_MainTex", tex );
							break;
						}
					}
				}
				
				Transform t			= Photographs[ index ].transform.FindChild( "Photo Overlay Text" );
				TextMesh placeText	= t.GetComponent< TextMesh >( );
				if ( placeText )
				{
					placeText.text	= GI_StringUtility.FormatPosition( GameManager.GetCurrentTournamentPlacement( count + StageDisplayBase ) );
				}
				// The placement text is filled but hidden, so PhotoReveal later finds it inactive
				// and stamps it in with a sound.
				t.gameObject.SetActive( false );
			}
			count ++;
		}
	 }
	 
	 //----------------------------------------------------------------------------------------------
	/**
	 *	Callback function for camera waypoint animation system.
	 *	Calls animation functions for photographs when they are adding to board.
	 */
	public void WaypointChanged( int wp )
	{
		// Waypoint 6 flips to the other set, restarts at stage 1 and turns the board slowly: speed
		// 0.08 takes about 12.5 seconds.
		if ( wp == 6 )
		{
			if ( CorkBoardSide == 0 )
			{
				CorkBoardSide	= 1;
			}
			else
			{
				CorkBoardSide	= 0;
			}
			
			StageDisplayBase	= 0;
			PopulateBoard( );
			
			StartCoroutine( RotateBoard( 0.08f ) );
		}
		
		if ( wp == 2 )
		{
			StartCoroutine( PhotoReveal( ) );
		}
		
		// Pages only while stages remain past this set: eight stages with base 0 pass (8 > 6), but
		// base 6 does not (8 > 12 fails).
		if ( wp == 3 && ( StageCount > StageDisplayBase + MaxPhotosAtOnce ) )
		{
			if ( Cwa != null )
			{
				// The camera is rewound to waypoint 1 before the next six stages are laid out;
				// with no animator, the board never pages.
				Cwa.SetCurrentWaypoint( 1 );
				StageDisplayBase	+= MaxPhotosAtOnce;
				if ( CorkBoardSide == 0 )
				{
					CorkBoardSide	= 1;
				}
				else
				{
					CorkBoardSide	= 0;
				}
				PopulateBoard( );
				StartCoroutine( RotateBoard( 0.5f ) );
			}
		}
	}
	
	
	//----------------------------------------------------------------------------------------------
	/**
	 *	On Destroy, set shadow distance back to its default value
	 */
	void OnDestroy( )
	{
		// set shadow distance to old value
		QualitySettings.shadowDistance	= CurrentShadowDistance;
	}
	
	
	//----------------------------------------------------------------------------------------------
	/**
	 *	Press any key to advance to the next data screen
	 */
	void Update( )
	{
		// anyKeyDown is true only in the frame a key goes down; Loading blocks every later press.
		if ( Input.anyKeyDown && !Loading && GameManager != null )
		{
			GameManager.ShowTournamentStandings( );
		
			Loading	= true;
		}
	}
	
	//----------------------------------------------------------------------------------------------
	/**
	 *	Coroutine used to animate GUI photos dropping onto corkboard
	 */
	private IEnumerator PhotoReveal( )
	{
		float timer							= 0f;
		int	photoIndex						= 0;
		
		// this defines reveal order of some photos
		float[] revealSecondsArray			= { 1f, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f };
		float nextTime						= 0f;
		
		// Stops after six stamps or at the last stage, e.g. two stamps for eight stages at base 6.
		while ( photoIndex < MaxPhotosAtOnce && ( photoIndex + StageDisplayBase ) < StageCount )
		{
			if ( photoIndex < revealSecondsArray.Length )
			{
				// The first stamp comes after more than 1 second, and each later one after more
				// than 1.5 seconds since the previous.
				nextTime	= revealSecondsArray[ photoIndex ];
			}
			else
			{
				nextTime	= 1f;
			}
			
			timer	+= Time.deltaTime;
			
			if ( timer > nextTime )				// time to reveal a photo
			{
				timer		= 0f;
				Transform t = Photographs[ photoIndex + CorkBoardSide * MaxPhotosAtOnce ].transform.FindChild( "Photo Overlay Text" );
				if ( t != null && t.gameObject.activeSelf == false )
				{
					if ( GI_AudioManager.Instance != null )
					{
						GI_AudioManager.Instance.Play( "Stamp", Vector3.zero, 1f, GI_AudioTrack.Scene );
					}
					t.gameObject.SetActive( true );
				}
				photoIndex++;
			}
			yield return null;
		}
		
		// this is simply to move to next wp quickly
		if ( Cwa != null && photoIndex != MaxPhotosAtOnce )
		{
			Cwa.AdvanceWaypoint( );
		}
		yield return null;
	}
	
	//----------------------------------------------------------------------------------------------
	/**
	 *	Coroutine used to animate cork board rotating.
	 */
	private IEnumerator RotateBoard( float speed )
	{
		if ( LeftCorkBoard != null )
		{
			float startY	= LeftCorkBoard.transform.rotation.eulerAngles.y;
			float targetY	= startY + 180;
			float refY		= 0f;
			while ( refY <= 1f )
			{	
				// refY grows by speed per second and Mathf.Lerp clamps it, so the last frame lands
				// on startY + 180; speed 0.5 takes about 2 seconds.
				refY				+= Time.deltaTime * speed;
				LeftCorkBoard.transform.rotation = Quaternion.Euler( LeftCorkBoard.transform.rotation.eulerAngles.x, Mathf.Lerp( startY, targetY, refY ), LeftCorkBoard.transform.rotation.eulerAngles.z );
				yield return null;
			}
		}
	}
}
