/*
 * Draws the main menu with Unity's immediate-mode GUI and moves between its screens by switching
 * the menuState field: main menu, track selection, challenge selection, buy track, buy challenge,
 * profile and the exit dialog. Awake caches the game and audio manager singletons, starts the menu
 * music and fills the track slot rectangles, and Start pulls two named styles from the skin. Each
 * OnGUI call scales a fixed 1366x768 layout to the screen and draws only the screen for the
 * current state. Button presses read or change the game manager's profile, track, tournament and
 * selection data. Update only watches for Escape, which forces the exit dialog.
 */
using UnityEngine;

public class GUI_MainMenuManager : MonoBehaviour {

#region Public Members

#region Public Fields

	/// <summary>
	/// Assigned to GUI.skin at the start of every OnGUI call, and the source of the two named
	/// styles fetched in Start.
	/// </summary>
	public GUISkin 	MySkin;

	/// <summary>
	/// Only the image of each of these contents is used, as the title label and as the main menu
	/// button faces.
	/// </summary>
	public GUIContent Title;
	public GUIContent QuickRace;
	public GUIContent Challenge;
	public GUIContent MyProfile;
	public GUIContent TopCharts;
	public GUIContent UpgradeToPro;
	public GUIContent MoreGames;
	
#endregion

#endregion
	
#region Private Members

#region Private Fields

	// Scaling Factors
	private float			rx = 0f;
	/// <summary>
	/// rx and ry are recomputed on every OnGUI call as the ratio of the real screen to the 1366x768
	/// layout, so they are never valid before the first GUI event.
	/// </summary>
	private float			ry = 0f; 
	/// <summary>
	/// Holds the GUI matrix that was in place before OnGUI applied its scaling, so it can be put
	/// back at the end of the call.
	/// </summary>
	private Matrix4x4		oldMat;
	
	// Variables
	private GI_AudioManager audioMgr;
	/// <summary>
	/// Cached once in Awake and read by every screen for the profile, track list, tournament data
	/// and scene changes.
	/// </summary>
	private GI_GameManager 	gameManager;
	
	// Menu Information
	private Rect 			Overlay_ScreenRect = new Rect(16f, 22f, 1325f, 612f);
	/// <summary>
	/// Every Rect below is x, y, width, height in the 1366x768 layout space, not in screen pixels;
	/// the scaling matrix set in OnGUI maps them to the real screen.
	/// </summary>
	private Rect			Title_ScreenRect = new Rect(450f, 80f, 455f, 61f);
	
	/// <summary>
	/// The three left-hand buttons stack down from y 163 at roughly 93-unit steps, matching their
	/// height.
	/// </summary>
	private Rect			QuickRace_SreenRect = new Rect(82f, 163f, 294f, 93f);
	private Rect			Challenge_SreenRect = new Rect(82f, 256f, 294f, 93f);
	private Rect			MyProfile_SreenRect = new Rect(82f, 350f, 294f, 93f);
	
	/// <summary>
	/// The right-hand column mirrors the left one at x 974.
	/// </summary>
	private Rect			UpgradeToPro_SreenRect = new Rect(974f, 163f, 294f, 93f);
	private Rect			TopCharts_SreenRect = new Rect(974f, 256f, 294f, 93f);
	private Rect			MoreGames_SreenRect = new Rect(974f, 350f, 294f, 93f);
	
	private Rect			UserName_ScreenRect = new Rect(82f, 460f, 300f, 93f);
	private Rect			UserCredit_ScreenRect = new Rect(974f, 460f, 200f, 93f);
	private Rect			UserXP_ScreenRect = new Rect(974f, 540f, 200f, 93f);
	
	private Rect			TapToStart_ScreenRect = new Rect(500f, 668f, 293f, 86f);
	
	/// <summary>
	/// Both arrays hold one entry per visible track slot and are filled in Awake; the track screen
	/// indexes them by position on the page, 0 to 2.
	/// </summary>
	private Rect[] 			TrackSelection_ScreenRect = new Rect[3];
	private Rect[]			TrackSelectionBtn_ScreenRect = new Rect[3];
	
	/// <summary>
	/// The back and paging rectangles are shared by the track screen, the challenge screen, both
	/// buy screens and the profile screen.
	/// </summary>
	private Rect			BackToMain_ScreenRect = new Rect(180f, 80f, 200f, 80f);
	private Rect			NextTracks_ScreenRect = new Rect(1180f, 220f, 100f, 80f);
	private Rect			BackTracks_ScreenRect = new Rect(1180f, 320f, 100f, 80f);
	
	/// <summary>
	/// Shared layout for the buy track and buy challenge screens.
	/// </summary>
	private Rect			TrackOrChallengeName_ScreenRect = new Rect(82f, 163f, 1000f, 93f);
	private Rect			RequiredCredit_ScreenRect = new Rect(82f, 256f, 1000f, 93f);
	private Rect			YourCredit_ScreenRect = new Rect(82f, 350f, 1000f, 93f);
	private Rect			CreditMsg_ScreenRect = new Rect(82f, 444f, 1000f, 93f);
	private Rect			UnlockOrBuy_ScreenRect = new Rect(974f, 530f, 200f, 80f);
	
	/// <summary>
	/// Layout of the challenge information panel; the same coordinates appear in the race result
	/// screen.
	/// </summary>
	private Rect			ChallengeOverlay_ScreenRect = new Rect(40f, 182f, 1100f, 400f);
	private Rect			ChallengeTrack_ScreenRect = new Rect(60f, 200f, 400f, 350f);
	private Rect			ChallengeName_ScreenRect = new Rect(500f, 220f, 400f, 50f);
	private Rect			ChallengeStage_ScreenRect = new Rect(500f, 270f, 400f, 50f);
	private Rect			ChallengeStageNumber_ScreenRect = new Rect(500f, 320f, 400f, 50f);
	private Rect			ChallengeTotalStages_SreenRect = new Rect(500f, 370f, 400f, 50f);
	private Rect			ChallengeStart_ScreenRect = new Rect(850f, 480f, 200f, 80f);
	private Rect			ChallengeStartOver_ScreenRect = new Rect(600f, 480f, 200f, 80f);
	
	/// <summary>
	/// Layout of the profile screen: titles at x 82, values at x 240, rows 94 units apart.
	/// </summary>
	private Rect			MyProfileNameTitle_ScreenRect = new Rect(82f, 183f, 140f, 40f);
	private Rect			MyProfileName_ScreenRect = new Rect(240f, 183f, 300f, 40f);
	private Rect			MyProfileCreditTitle_ScreenRect = new Rect(82f, 277f, 140f, 40f);
	private Rect			MyProfileCredit_ScreenRect = new Rect(240f, 277f, 300f, 40f);
	private Rect			MyProfileXPTitle_ScreenRect = new Rect(82f, 371f, 140f, 40f);
	private Rect			MyProfileXP_ScreenRect = new Rect(240f, 371f, 300f, 40f);
	private Rect			MyProfileSave_ScreenRect = new Rect(974f, 530f, 200f, 80f);
	private Rect			MyProfileBuyCredit_ScreenRect = new Rect(974f, 444f, 200f, 80f);
	
	/// <summary>
	/// Layout of the exit confirmation box and its Yes and No buttons.
	/// </summary>
	private Rect			ExitConfirmation_ScreenRect = new Rect(400f, 200f, 500f, 300f);
	private Rect			ExitMsg_ScreenRect = new Rect(420f, 250f, 500f, 93f);
	private Rect			ExitYes_ScreenRect = new Rect(520f, 350f, 120f, 93f);
	private Rect			ExitNo_ScreenRect = new Rect(650f, 350f, 120f, 93f);
	
	/// <summary>
	/// Kept outside the track loop because its value after the loop, the first track not drawn,
	/// decides whether the next-page button appears.
	/// </summary>
	private int				i;
	
	// Menu
	private MenueState		menuState = MenueState.MainMenue;
	/// <summary>
	/// Stays false until the tap button is pressed; while false only that button is drawn.
	/// </summary>
	private bool			isShowMenu = false;
	/// <summary>
	/// Index of the first track on the current page; it moves only in steps of 3, so it is always
	/// 0, 3, 6 and so on.
	/// </summary>
	private int				startingTrackingIndex = 0;
	
	/// <summary>
	/// Tournament and stage shown on the challenge screen; they are seeded from the game manager
	/// when that screen is opened.
	/// </summary>
	private int				challengeIndex = 0;
	private int				stageIndex = 0;
	
	// Style
	private GUIStyle		ChallengeOverlay_Style;
	/// <summary>
	/// Both styles are looked up by name in Start, so the skin must contain ChallengeOverlay and
	/// ChallengeTextStyle.
	/// </summary>
	private GUIStyle		ChallengeText_Style;
	
	// Temp
	private string			ProfileName;
#endregion

#endregion
	
#region Monobehavior Methods

	/// <summary>
	/// Initialization
	/// </summary>
	void Awake()
	{
		// Taken in Awake so the audio calls below and every later OnGUI can use them.
		this.gameManager = GI_GameManager.Instance;
		this.audioMgr = GI_AudioManager.Instance;
		
		// Start automatically the Music
		this.audioMgr.SetTrackVolume(GI_AudioTrack.Music, 0.4f);
		// Only the music track stays audible on the menu; the scene and Track1 tracks are muted.
		this.audioMgr.SetTrackVolume(GI_AudioTrack.Scene, 0f);
		this.audioMgr.SetTrackVolume(GI_AudioTrack.Track1, 0f);
		this.audioMgr.PlayMusic("Game Music 1", 0f, true);
		
		// Initialize Track Selection Screen
		
		this.TrackSelection_ScreenRect[0] = new Rect(164f, 181f, 303f, 360f);
		// The three slots sit 336 units apart, at x 164, 500 and 836.
		this.TrackSelection_ScreenRect[1] = new Rect(500f, 181f, 303f, 360f);
		this.TrackSelection_ScreenRect[2] = new Rect(836f, 181f, 303f, 360f);
		
		// Each button is centred under its slot: 164 + (303 - 200) / 2 gives about 215.
		this.TrackSelectionBtn_ScreenRect[0] = new Rect(215f, 450f, 200f, 80f);
		this.TrackSelectionBtn_ScreenRect[1] = new Rect(551f, 450, 200f, 80f);
		this.TrackSelectionBtn_ScreenRect[2] = new Rect(887f, 450f, 200f, 80f);
	}

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		// Runs after Awake, once MySkin is assigned from the inspector.
		this.ChallengeOverlay_Style = this.MySkin.GetStyle("ChallengeOverlay");
		this.ChallengeText_Style = this.MySkin.GetStyle("ChallengeTextStyle");
	}
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update ()
	{
		// Escape jumps to the exit dialog from any screen, even before the menu has been tapped
		// open.
		if (Input.GetKeyUp(KeyCode.Escape) == true)
		{
			this.menuState = MenueState.Exit;	
		}
	}
	
	/// <summary>
	/// This function is called when an Event occures.
	/// </summary>
	void OnGUI ()
	{		
		// Set the GUI Skin
		GUI.skin = this.MySkin;
		
		// On a 1920x1080 screen rx is 1920/1366, about 1.406, and ry is 1080/768, 1.406, so a
		// 294-wide button draws about 413 pixels wide.
		this.rx = Screen.width/1366f;
		this.ry = Screen.height/768f;
		// Must be saved before the scaling matrix replaces it; it is restored at the end of OnGUI.
		this.oldMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1 ));
		
		
		// The exit dialog is checked before isShowMenu, so it takes priority over every other
		// screen.
		if (this.menuState == MenueState.Exit)
		{
			GUI.Box(this.ExitConfirmation_ScreenRect, string.Empty);
			
			GUI.Label(this.ExitMsg_ScreenRect, "Are you sure, you want to exit?");
			if (GUI.Button(this.ExitYes_ScreenRect, "Yes"))
			{
				Application.Quit();
			}
			if (GUI.Button(this.ExitNo_ScreenRect, "No"))
			{
				// No always returns to the main menu, not to the screen that was open when Escape
				// was pressed.
				this.menuState = MenueState.MainMenue;				
			}
		}
		else
		{
			// Until the menu has been tapped open, the else branch further down draws only the tap
			// button.
			if (isShowMenu == true)
			{
				// Painting Overlay
				GUI.Box(this.Overlay_ScreenRect, string.Empty);
				GUI.Label(this.Title_ScreenRect, this.Title.image);
				
				///////////////
				// Main Menu //
				///////////////
				if (menuState == MenueState.MainMenue)
				{
					// On play
					if (GUI.Button(this.QuickRace_SreenRect, this.QuickRace.image) == true)
					{
						if (GI_GameManager.Instance == null)
						{
							Application.Quit();	
						}
											
						// Quick race records the race type and goes straight to track selection.
						this.gameManager.RaceType = GI_GameManager_RaceType.QuickRace;
						this.menuState = MenueState.TrackSelection;
					}
					// On Challenge
					if (GUI.Button(this.Challenge_SreenRect, this.Challenge.image) == true)
					{
						this.gameManager.RaceType = GI_GameManager_RaceType.Race;
						// Opens the challenge screen on the tournament and stage the profile is
						// currently at, so an unfinished challenge shows Resume.
						this.challengeIndex = this.gameManager.GetCurrentTournament();
						this.stageIndex = this.gameManager.GetCurrentStage();
						this.menuState = MenueState.ChallengeSelection;
					}
					// On TopCharts
					if(GUI.Button(this.TopCharts_SreenRect, this.TopCharts.image) == true)
					{
						GI_GameManager.Instance.ShowRaceStandings();
					}	
					// On My Profile
					if (GUI.Button(this.MyProfile_SreenRect, this.MyProfile.image) == true)
					{
						// The name is copied into a buffer so edits on the profile screen change
						// nothing until Save is pressed.
						this.ProfileName = this.gameManager.Profile.Name;
						
						this.menuState = MenueState.MyProfile;
					}
					
					// UpgradeToPro
					if(GUI.Button(this.UpgradeToPro_SreenRect, this.UpgradeToPro.image) == true)
					{
						// These two buttons load the scenes with the names given here.
						Application.LoadLevel("metro_racetrack");
					}
					// More Games
					if(GUI.Button(this.MoreGames_SreenRect, this.MoreGames.image) == true)
					{
						Application.LoadLevel("racetrack_02_mobile");
					}
					
					// These labels read the profile live, so a credit change from the buy screens
					// shows at once.
					GUI.Label(this.UserName_ScreenRect, this.gameManager.Profile.Name);
					GUI.Label(this.UserCredit_ScreenRect, "Credit: " + this.gameManager.Profile.Credit.ToString());
					GUI.Label(this.UserXP_ScreenRect, "XP: " + this.gameManager.Profile.XP.ToString());
				}
				
				////////////////////////////
				// Track Slection Screen  //
				////////////////////////////
				else if (menuState == MenueState.TrackSelection) 
				{
					// Draws up to three tracks starting at startingTrackingIndex; i -
					// startingTrackingIndex picks the slot 0, 1 or 2.
					i = this.startingTrackingIndex;
					for (; i < this.gameManager.TrackData.Count && i - this.startingTrackingIndex < 3; ++i)
					{
						GUI.DrawTexture(this.TrackSelection_ScreenRect[i - this.startingTrackingIndex], this.gameManager.TrackData[i].Image);
						// A locked track offers Unlock, which records the track in
						// SelectedTrackIndex and opens the buy screen; an unlocked one offers
						// Select, which loads the selection scene.
						if (this.gameManager.Profile.IsTrackLocked(i) == true)
						{
							if (GUI.Button(this.TrackSelectionBtn_ScreenRect[i - this.startingTrackingIndex], "Unlock") == true)
							{
								this.gameManager.SelectedTrackIndex = i;
								this.menuState = MenueState.BuyTrack;
							}
						}
						else
						{
							if (GUI.Button(this.TrackSelectionBtn_ScreenRect[i - this.startingTrackingIndex], "Select") == true)
							{
								// Set Selected Track
								this.gameManager.SelectedTrackIndex = i;
								// Load the Track Scene
								this.gameManager.ShowSelectionScene();
							}
						}
					}
					
					// Next Tracks
					if (i < this.gameManager.TrackData.Count && GUI.Button(this.NextTracks_ScreenRect, ">>") == true)
					{
						// With 7 tracks and a page start of 0, the loop stops at i = 3, so >> is
						// shown and moves the start to 3; at start 6 only track 6 draws, i ends at
						// 7 and >> is hidden.
						this.startingTrackingIndex = i;	
					}
					
					// Back Tracks
					if (this.startingTrackingIndex != 0 && GUI.Button(this.BackTracks_ScreenRect, "<<") == true)
					{
						// Steps back one page of three, for example from 6 to 3.
						this.startingTrackingIndex -= 3;
					}
					
					// Back to Main Menu
					if (GUI.Button(this.BackToMain_ScreenRect, "Main Menu") == true)
					{
						this.menuState = MenueState.MainMenue;	
					}
				}
				/////////////////////////////
				// Tournament Selection  ////
				/////////////////////////////
				else if (this.menuState == MenueState.ChallengeSelection)
				{
					// Draw Overlay for Tournament Info
					GUI.Box(this.ChallengeOverlay_ScreenRect, string.Empty, this.ChallengeOverlay_Style);
					
					// Draw Track
					GUI.DrawTexture(this.ChallengeTrack_ScreenRect, 
						this.gameManager.GetTrackData(this.gameManager.GetRaceData(this.gameManager.GetTournamentData(this.challengeIndex).Races[this.stageIndex]).Track).ChallengeImage);
					
					// Like the texture above, these labels reach the stage through the
					// tournament's Races list at stageIndex, then through its race data.
					GUI.Label(this.ChallengeName_ScreenRect, "Challenge: " + this.gameManager.GetTournamentData(this.challengeIndex).Name, ChallengeText_Style);
					GUI.Label(this.ChallengeStage_ScreenRect, "Stage Name: " + this.gameManager.GetRaceData(this.gameManager.GetTournamentData(this.challengeIndex).Races[this.stageIndex]).Name, ChallengeText_Style);
					// stageIndex is zero-based, so stage 0 is shown as Current Stage: 1.
					GUI.Label(this.ChallengeStageNumber_ScreenRect, "Current Stage: " + (this.stageIndex+1).ToString(), ChallengeText_Style);
					GUI.Label(this.ChallengeTotalStages_SreenRect, "Total Stages: " + this.gameManager.GetTournamentData(this.challengeIndex).Races.Count.ToString(), ChallengeText_Style);
					
					// A stage above 0 means the challenge is in progress: Resume keeps the saved
					// stage, while Start-Over restarts the tournament through StartNewChallenge.
					if (this.stageIndex > 0)
					{
						if(GUI.Button(this.ChallengeStart_ScreenRect, "Resume") == true)
						{
							// Set current tournament stage
							this.gameManager.SetCurrentStage(this.stageIndex);
							
							// Open Selection Scene
							this.gameManager.ShowSelectionScene();
						}
						
						if(GUI.Button(this.ChallengeStartOver_ScreenRect, "Start-Over") == true)
						{
							this.gameManager.StartNewChallenge(this.challengeIndex);
							
							// Open Selection Scene
							this.gameManager.ShowSelectionScene();
						}
					}
					else
					{
						// Check if challenge is locked
						if (this.gameManager.Profile.IsChallengeLocked(this.challengeIndex) == true)
						{
							// Check if challenge is pro only 
							if (this.gameManager.Profile.ProEnabled == false && this.gameManager.GetTournamentData(this.challengeIndex).IsProOnly == true)
							{
								GUI.Label(this.ChallengeStartOver_ScreenRect, "Pro Only", ChallengeText_Style);
								if (GUI.Button(this.ChallengeStart_ScreenRect, "Upgarde") == true)
								{
								}
							}
							else
							{
								// challengeIndex is left unchanged, so the buy screen shows the
								// same tournament.
								if (GUI.Button(this.ChallengeStart_ScreenRect, "Unlock") == true)
								{
									this.menuState = MenueState.BuyChallenge;
								}
							}
						}
						else
						{
							// Start
							if(GUI.Button(this.ChallengeStart_ScreenRect, "Start") == true)
							{
								this.gameManager.StartNewChallenge(this.challengeIndex);
								
								// Open Selection Scene
								this.gameManager.ShowSelectionScene();
							}
						}
					}
					
					// Next Challenge
					if (this.challengeIndex < this.gameManager.GetTournamentCount()-1 && GUI.Button(this.NextTracks_ScreenRect, ">>") == true)
					{
						// The >> button is hidden on the last tournament; with 4 tournaments
						// challengeIndex stops at 3.
						this.challengeIndex++;
						
						// Set Stage
						if (this.challengeIndex == this.gameManager.GetCurrentTournament())
						{
							// Only the profile's current tournament resumes at its saved stage;
							// every other tournament shows stage 0.
							this.stageIndex = this.gameManager.GetCurrentStage();
						}
						else
						{
							this.stageIndex = 0;	
						}
					}
					
					
					// Back Tournament
					if (this.challengeIndex > 0 && GUI.Button(this.BackTracks_ScreenRect, "<<") == true)
					{
						// Same stage rule as the >> button, applied when moving back.
						this.challengeIndex--;
						
						// Set Stage
						if (this.challengeIndex == this.gameManager.GetCurrentTournament())
						{
							this.stageIndex = this.gameManager.GetCurrentStage();
						}
						else
						{
							this.stageIndex = 0;	
						}
					}
					
					// Back to Main Menu
					if (GUI.Button(this.BackToMain_ScreenRect, "Main Menu") == true)
					{
						this.menuState = MenueState.MainMenue;	
					}
				}
				//////////////////////
				// Buy Track Screen //
				//////////////////////
				else if (this.menuState == MenueState.BuyTrack)
				{
					// Back to Track Menu
					if (GUI.Button(this.BackToMain_ScreenRect, "Back") == true)
					{
						// Back returns to track selection, where the page start is unchanged.
						this.menuState = MenueState.TrackSelection;	
					}
					
					// SelectedTrackIndex was set by the Unlock button on the track screen and
					// picks the track shown here.
					GUI.Label(this.TrackOrChallengeName_ScreenRect, "Track Name: " + this.gameManager.TrackData[this.gameManager.SelectedTrackIndex].DisplayName.ToString());
					GUI.Label(this.RequiredCredit_ScreenRect, "Required Credit: " + this.gameManager.TrackData[this.gameManager.SelectedTrackIndex].RequiredCredit.ToString());
					GUI.Label(this.YourCredit_ScreenRect, "Your Credit: " + this.gameManager.Profile.Credit.ToString());
					
					// Check if the player credit is sufficent to this track
					if (this.gameManager.Profile.Credit < this.gameManager.TrackData[this.gameManager.SelectedTrackIndex].RequiredCredit)
					{
						GUI.Label(this.CreditMsg_ScreenRect, "Sorry, but you don't have enough credit.");
						if (GUI.Button(this.UnlockOrBuy_ScreenRect, "Buy Credit") == true)
						{
						}
					}
					else
					{
						// Unlock is offered only when the profile's credit is at least the track's
						// RequiredCredit.
						if (GUI.Button(this.UnlockOrBuy_ScreenRect, "Unlock Track") == true)
						{
							// Passes the track index and its cost to the profile, then returns to
							// track selection, where the track now shows Select if it is unlocked.
							this.gameManager.Profile.UnlockTrack(this.gameManager.SelectedTrackIndex, this.gameManager.TrackData[this.gameManager.SelectedTrackIndex].RequiredCredit);
							
							// Back to Track Menu
							this.menuState = MenueState.TrackSelection;
						}
					}
				}
				////////////////////////
				// Buy Challenge Menu //
				////////////////////////
				else if (this.menuState == MenueState.BuyChallenge)
				{
					// Back to Challenge Menu
					if (GUI.Button(this.BackToMain_ScreenRect, "Back") == true)
					{
						this.menuState = MenueState.ChallengeSelection;
					}
					
					// Works like the buy track screen but reads the tournament at challengeIndex.
					GUI.Label(this.TrackOrChallengeName_ScreenRect, "Challenge Name: " + this.gameManager.GetTournamentData(this.challengeIndex).Name);
					GUI.Label(this.RequiredCredit_ScreenRect, "Required Credit: " + this.gameManager.GetTournamentData(this.challengeIndex).RequiredCredit.ToString());
					GUI.Label(this.YourCredit_ScreenRect, "Your Credit: " + this.gameManager.Profile.Credit.ToString());
					
					// Check if the player credit is sufficent to unlock this Tournament
					if (this.gameManager.Profile.Credit < this.gameManager.GetTournamentData(this.challengeIndex).RequiredCredit)
					{
						GUI.Label(this.CreditMsg_ScreenRect, "Sorry, but you don't have enough credit.");
						if (GUI.Button(this.UnlockOrBuy_ScreenRect, "Buy Credit") == true)
						{
						}
					}
					else
					{
						if (GUI.Button(this.UnlockOrBuy_ScreenRect, "Unlock") == true)
						{
							// Passes the tournament index and its RequiredCredit to the profile,
							// then returns to the challenge screen.
							this.gameManager.Profile.UnlockChallenge(this.challengeIndex,this.gameManager.GetTournamentData(this.challengeIndex).RequiredCredit);
							
							// Back to Challenge Menu
							this.menuState = MenueState.ChallengeSelection;
						}
					}
				}
				////////////////
				// My Profile //
				////////////////
				else if (this.menuState == MenueState.MyProfile)
				{
					// Name
					GUI.Label(this.MyProfileNameTitle_ScreenRect, "Name :");
					// TextField returns the edited text on each call, so the result must be
					// assigned back or typing would be lost.
					this.ProfileName = GUI.TextField(this.MyProfileName_ScreenRect, this.ProfileName);
					// Credit
					GUI.Label(this.MyProfileCreditTitle_ScreenRect, "Credit :");
					GUI.Label(this.MyProfileCredit_ScreenRect, this.gameManager.Profile.Credit.ToString());
					// XP
					GUI.Label(this.MyProfileXPTitle_ScreenRect, "XP :");
					GUI.Label(this.MyProfileXP_ScreenRect, this.gameManager.Profile.XP.ToString());
					
					// Save Button
					if (GUI.Button(this.MyProfileSave_ScreenRect, "Save") == true)
					{
						
						// The name is written to the profile before SaveProfile, so the saved
						// profile holds the new name.
						this.gameManager.Profile.Name = this.ProfileName;
						this.gameManager.Profile.SaveProfile();
						
						this.menuState = MenueState.MainMenue;
					}
					
					// BuyCredit Button
					GUI.Button(this.MyProfileBuyCredit_ScreenRect, "Buy Credit");
					
					// Back to Main Menu
					if (GUI.Button(this.BackToMain_ScreenRect, "Main Menu") == true)
					{
						// Leaving without Save drops the edited name; the buffer is copied again
						// from the profile the next time this screen opens.
						this.menuState = MenueState.MainMenue;	
					}
				}
			}
			else
			{
				// Opening the menu starts on whatever menuState holds, which is MainMenue unless
				// the exit dialog has changed it.
				if (GUI.Button(this.TapToStart_ScreenRect, "Tap here for Menu") == true)
				{
					isShowMenu = true;
				}
			}
		}
		
		// Restores the matrix saved at the start of OnGUI so later GUI code is not drawn with this
		// scaling.
		GUI.matrix = oldMat;	
	}
#endregion
};
