using UnityEngine;

public class GUI_RaceResultManager : MonoBehaviour {

#region Public Members

#region Public Fields

	public GUISkin 	Skin;
	public GUIContent Background;
	
#endregion

#endregion
	
#region Private Members

#region Private Fields

	// Variables
	private GI_GameManager gameManager;
	
	private float rx = 0f;
	private float ry = 0f;

	private GUIStyle rowStyle;
	
	private Matrix4x4 oldMat;
		
	// Screen Information
	
	private Rect 			Background_ScreenRect = new Rect(0, 0, 1366, 768);
	private Rect 			Overlay_ScreenRect = new Rect(600f, 50f, 730f, 680f);
	private Rect			Title_ScreenRect = new Rect(700f, 80f, 400f, 100f);
	
	private Rect[]			Position_ScreenRect = new Rect[4];
	private Rect[]			Name_ScreenRect = new Rect[4];
	private Rect[]			Time_ScreenRect = new Rect[4];
	
	private Rect			MainMenu_ScreenRect = new Rect(650f, 630f, 200f, 80f);
	private Rect			ReRace_ScreenRect = new Rect(860f, 630f, 200f, 80f);
	
	private Rect			NextRace_ScreenRect = new Rect(1070f, 630f, 200f, 80f);
	
	private Rect			CreditTitle_ScreenRect = new Rect(650f, 400f, 130f, 50f);
	private Rect			CreditValue_ScreenRect = new Rect(790f, 400f, 130f, 50f);
	
	private Rect			XPTitle_ScreenRect = new Rect(950f, 400f, 80f, 50f);
	private Rect			XPValue_ScreenRect = new Rect(1050f, 400f, 130f, 50f);
	
	private Rect			ChallengeOverlay_ScreenRect = new Rect(40f, 182f, 1100f, 400f);
	private Rect			ChallengeTrack_ScreenRect = new Rect(60f, 200f, 400f, 350f);
	private Rect			ChallengeName_ScreenRect = new Rect(500f, 220f, 400f, 50f);
	private Rect			ChallengeStage_ScreenRect = new Rect(500f, 270f, 400f, 50f);
	private Rect			ChallengeStageNumber_ScreenRect = new Rect(500f, 320f, 400f, 50f);
	private Rect			ChallengeTotalStages_SreenRect = new Rect(500f, 370f, 400f, 50f);
	private Rect			ChallengeStart_ScreenRect = new Rect(850f, 480f, 200f, 80f);
	private Rect			ChallengeStartOver_ScreenRect = new Rect(600f, 480f, 200f, 80f);
	
	// Menu
	private MenueState menuState = MenueState.RaceResults;
	
	private int				challengeIndex = 0;
	private int				stageIndex = 0;
	
	// Style
	private GUIStyle		ChallengeOverlay_Style;
	private GUIStyle		ChallengeText_Style;
#endregion
	
#endregion
	
#region Monobehavior Methods
	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		// Get the gmae manager
		gameManager = GI_GameManager.Instance;
		
		// Get the TableRow Style
		this.rowStyle = this.Skin.GetStyle("TableRow");
		
		// Set the rectangles
		this.Position_ScreenRect[0] = new Rect(650f, 200f, 50f, 50f);
		// Rows are 50 units apart starting at y = 200, so row 4 ends at y = 400, where the
		// Credit/XP line begins.
		this.Position_ScreenRect[1] = new Rect(650f, 250f, 50f, 50f);
		this.Position_ScreenRect[2] = new Rect(650f, 300f, 50f, 50f);
		this.Position_ScreenRect[3] = new Rect(650f, 350f, 50f, 50f);
		
		this.Name_ScreenRect[0] = new Rect(700f, 200f, 450f, 50f);
		this.Name_ScreenRect[1] = new Rect(700f, 250f, 450f, 50f);
		this.Name_ScreenRect[2] = new Rect(700f, 300f, 450f, 50f);
		this.Name_ScreenRect[3] = new Rect(700f, 350f, 450f, 50f);
		
		this.Time_ScreenRect[0] = new Rect(1150f, 200f, 150f, 50f);
		this.Time_ScreenRect[1] = new Rect(1150f, 250f, 150f, 50f);
		this.Time_ScreenRect[2] = new Rect(1150f, 300f, 150f, 50f);
		this.Time_ScreenRect[3] = new Rect(1150f, 350f, 150f, 50f);
		
		// These style names must exist in Skin, just as in the main menu.
		this.ChallengeOverlay_Style = this.Skin.GetStyle("ChallengeOverlay");
		this.ChallengeText_Style = this.Skin.GetStyle("ChallengeTextStyle");
		
		// Start automatically the Music
		GI_AudioManager.Instance.PlayMusic("Game Music 1", 0f, true);
		
	}
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update ()
	{
		// When the Continue path has already switched this screen to ChallengeSelection, it has
		// already advanced the stage. Skipping MoveToNextStageOrTournament in that state avoids
		// advancing twice.
		if (Input.GetKeyUp(KeyCode.Escape) == true)
		{
			// Check if this is a race otherwise just return.
			if(this.gameManager.RaceType == GI_GameManager_RaceType.Race && this.menuState != MenueState.ChallengeSelection)
			{
				this.gameManager.MoveToNextStageOrTournament();
			}
			// Show Main Menu
			this.gameManager.ShowMainMenu();
		}
	}
	
	/// <summary>
	/// This function is called when an Event occures.
	/// </summary>
	void OnGUI ()
	{		
		// Set the GUI Skin
		GUI.skin = this.Skin;
		
		// Draws on a 1366x768 design canvas. The background rect covers the whole canvas and is
		// drawn first, so everything else appears on top of it.
		this.rx = Screen.width/ 1366f;
		this.ry = Screen.height / 768f;
		this.oldMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1 ));
		
		// Draw Main Menu Background
		GUI.DrawTexture(this.Background_ScreenRect, this.Background.image);
		
		///////////////////
		// Race Standings//
		///////////////////
		if (this.menuState == MenueState.RaceResults)
		{	
			// Painting Overlay
			GUI.Box(this.Overlay_ScreenRect, string.Empty);
			GUI.Label(this.Title_ScreenRect, "Race Standings");
			
			// Show up to 4 competitor
			for (int i = 0; i < gameManager.RaceCompetitors.Count && i <4; ++i)
			{
				// The loop stops at 4 to match the four-entry rect arrays; any further competitors
				// are not listed.
				GUI.Label(this.Position_ScreenRect[i], (i+1).ToString(), this.rowStyle);
				GUI.Label(this.Name_ScreenRect[i], gameManager.RaceCompetitors[i].Name, this.rowStyle);
				
				// Check if the player did not finish the race
				if(this.gameManager.RaceCompetitors[i].TotalTime == 0f)
				{
					// A total time of exactly 0 is treated as "did not finish".
					GUI.Label(this.Time_ScreenRect[i], "N/A", this.rowStyle);
				}
				else
				{
					GUI.Label(this.Time_ScreenRect[i], GI_StringUtility.FormatTime(this.gameManager.RaceCompetitors[i].TotalTime), this.rowStyle);
				}
				
			}
			
			// Show Credit and XP earned
			GUI.Label(this.CreditTitle_ScreenRect, "Credit:");
			GUI.Label(this.CreditValue_ScreenRect, this.gameManager.Profile.Credit.ToString());
			
			GUI.Label(this.XPTitle_ScreenRect, "XP:");
			GUI.Label(this.XPValue_ScreenRect, this.gameManager.Profile.XP.ToString());
		
			// If Main-Menu Button is pressed
			if (GUI.Button(this.MainMenu_ScreenRect, "Main Menu"))
			{
				// Show Main Menu
				this.gameManager.ShowMainMenu();
			}
			
			// If Re-Race Button is pressed
			if (GUI.Button(this.ReRace_ScreenRect, "Re-Race"))
			{
				this.gameManager.StartRace();
			}
			
			// If User wants to continue and it is a challenge not quick race
			if(this.gameManager.RaceType == GI_GameManager_RaceType.Race)
			{
				// If Continue Button is pressed
				if (GUI.Button(this.NextRace_ScreenRect, "Continue"))
				{
					// CurrentStageIndex is zero-based, so Races.Count - 1 is the final stage. For
					// example, with 3 races, index 2 leads to the trophy room.
					if (this.gameManager.Profile.CurrentStageIndex == this.gameManager.GetCurrentTournamentInfo().Races.Count-1)
					{
						// Race is completed show Trophy Scene
						this.gameManager.ShowTrophyRoom();
					}
					else
					{
					
						// Move to next tournament
						this.gameManager.MoveToNextStageOrTournament();
					
						// Show Challenge Menu
						this.challengeIndex = this.gameManager.GetCurrentTournament();
						this.stageIndex = this.gameManager.GetCurrentStage();
						// The challenge view is shown in this same scene and starts on the stage
						// just advanced to.
						this.menuState = MenueState.ChallengeSelection;
					}
				
				}
			}
			
		}
		////////////////////////////
		// Challenge Menu	////////
		////////////////////////////
		else
		{
			// Draw Overlay for Tournament Info
			GUI.Box(this.ChallengeOverlay_ScreenRect, string.Empty, this.ChallengeOverlay_Style);
			
			// Draw Track
			GUI.DrawTexture(this.ChallengeTrack_ScreenRect, 
					this.gameManager.GetTrackData(this.gameManager.GetRaceData(this.gameManager.GetTournamentData(this.challengeIndex).Races[this.stageIndex]).Track).ChallengeImage);
			
			GUI.Label(this.ChallengeName_ScreenRect, "Challenge: " + this.gameManager.GetTournamentData(this.challengeIndex).Name, ChallengeText_Style);
			GUI.Label(this.ChallengeStage_ScreenRect, "Stage Name: " + this.gameManager.GetRaceData(this.gameManager.GetTournamentData(this.challengeIndex).Races[this.stageIndex]).Name, ChallengeText_Style);
			GUI.Label(this.ChallengeStageNumber_ScreenRect, "Current Stage: " + (this.stageIndex+1).ToString(), ChallengeText_Style);
			GUI.Label(this.ChallengeTotalStages_SreenRect, "Total Stages: " + this.gameManager.GetTournamentData(this.challengeIndex).Races.Count.ToString(), ChallengeText_Style);
			
			// As in the main menu, Resume and Start-Over are only offered once the tournament has
			// progressed past its first stage.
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
		}
		
		// Restore the Old Matrix
		GUI.matrix = oldMat;	
	}
#endregion
};
