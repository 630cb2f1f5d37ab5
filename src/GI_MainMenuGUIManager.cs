/*
 * Draws the game's main menu and its options screen with Unity's immediate-mode GUI, laid out on a
 * fixed 1920 by 1280 design canvas. Each OnGUI pass sets a scaling matrix so the design canvas
 * fills the actual screen, then dispatches on DisplayMode to either the main menu or the options
 * screen. Both screens also resize the race camera's viewport through GI_RaceCameraManager,
 * remembering the last applied rectangle so the call is only repeated when the target changes.
 * Options edits go straight into QualitySettings, PlayerPrefs or the audio manager while the
 * player interacts, and the Back button writes the remaining values to PlayerPrefs.
 */
using UnityEngine;

/// <summary>
/// With this attribute Awake and OnGUI also run in the editor outside play mode, so the menu can be
/// seen while editing the scene.
/// </summary>
[ExecuteInEditMode()]
public class GI_MainMenuGUIManager : MonoBehaviour {

	//---------------
	// Vars
	//---------------
	
	// Display Mode
	public GI_GUIMainMenuDisplayMode DisplayMode;
	/// <summary>
	/// Selects which options tab is drawn; it only affects ShowOptions and persists across frames
	/// because OnGUI redraws from scratch each pass.
	/// </summary>
	public GI_GUIMainMenuTab CurrentTab;

	// GUI Skin
	public GUISkin MySkin;
	
	// Backgrounds
	public Texture2D Main_Background;
	public Texture2D Options_Background;
	public Texture2D Credits_Background;
	
	// Scrolling view vars;
	private Vector2 ResolutionListScrollPos = Vector2.zero;
	private Vector2 VideoScrollPos = Vector2.zero;
	private Vector2 QualityPresetsScrollPos = Vector2.zero;

	// Manager Refs
	private GI_GameManager GameManager;
	private GI_RaceCameraManager CameraManager;
	private GI_AudioManager AudioManager;
	
	/// <summary>
	/// Starts as an all-zero rectangle, which never equals a target viewport with a positive width,
	/// so the first draw of either screen always pushes a viewport to the camera.
	/// </summary>
	private Rect OldViewportRect = new Rect(0,0,0,0);
	
	/// <summary>
	/// Horizontal scale from design pixels to screen pixels, recomputed every OnGUI pass; for a
	/// 2560 pixel wide screen it is 2560 / 1920 = 1.333.
	/// </summary>
	private float rx;
	/// <summary>
	/// Vertical scale from design pixels to screen pixels; for a 1440 pixel tall screen it is 1440
	/// / 1280 = 1.125, so horizontal and vertical scaling can differ.
	/// </summary>
	private float ry;
	
	/// <summary>
	/// ////////////////////////////////////////
	/// Rects!
	/// || MAIN SCREEN ||
	/// </summary>
	
	// Buttons
	private Rect Main_Button1_ScreenRect      = new Rect(1512, 330, 279, 100);
	/// <summary>
	/// The six main menu buttons share one column and size, stepping 150 design pixels down each
	/// time.
	/// </summary>
	private Rect Main_Button2_ScreenRect      = new Rect(1512, 480, 279, 100);
	private Rect Main_Button3_ScreenRect      = new Rect(1512, 630, 279, 100);
	private Rect Main_Button4_ScreenRect      = new Rect(1512, 780, 279, 100);
	private Rect Main_Button5_ScreenRect      = new Rect(1512, 930, 279, 100);
	private Rect Main_Button6_ScreenRect      = new Rect(1512, 1080, 279, 100);

	// Background
	private Rect Background_ScreenRect		  = new Rect(0, 0, 1920, 1280);

	/// <summary>
	/// ////////////////////////////////////////
	/// Rects!
	/// || OPTIONS SCREEN ||
	/// </summary>

	// Tab Buttons
	private Rect Options_VideoTab_ScreenRect  = new Rect(350,400,300,80);
	private Rect Options_AudioTab_ScreenRect  = new Rect(650,400,300,80);
	private Rect Options_GameTab_ScreenRect  = new Rect(950,400,300,80);

	private Rect Options_Window_ScreenRect	  = new Rect(350, 480, 1120, 570);

	private Rect Options_ResolutionsHeader_ScreenRect = new Rect(390, 500, 400, 50);
	private Rect Options_Resolutions_ScreenRect       = new Rect(390, 550, 400, 294);
	/// <summary>
	/// Viewport is 20 pixels wider than the box behind it, leaving room for the vertical scrollbar
	/// when the list is longer than the box.
	/// </summary>
	private Rect Options_ResolutionsViewport_ScreenRect = new Rect(390, 550, 420, 294);

	private Rect Options_QualityBoxHeader_ScreenRect = new Rect(870, 500, 250, 50);
	private Rect Options_QualityBox_ScreenRect       = new Rect(870, 550, 250, 294);
	private Rect Options_QualityViewport_ScreenRect  = new Rect(870, 550, 420, 252);

	private Rect Options_VSyncBoxHeader_ScreenRect = new Rect(390, 875, 250, 50);
	private Rect Options_VSyncBox_ScreenRect       = new Rect(390, 926, 250, 84);
	/// <summary>
	/// The Yes and No rows sit 42 pixels apart inside the box, matching the 40 pixel row plus 2
	/// pixel gap used by the lists.
	/// </summary>
	private Rect Options_VSyncYES_ScreenRect	   = new Rect(392, 925, 246, 40);
	private Rect Options_VSyncNO_ScreenRect	       = new Rect(392, 967, 246, 40);

	private Rect Options_SummaryBoxHeader_ScreenRect = new Rect(1180, 500, 250, 520);
	private Rect Options_SummaryBox_ScreenRect       = new Rect(1190, 550, 230, 520);

	private Rect Options_ShadowDistanceBoxHeader_ScreenRect = new Rect(690, 875, 432, 50);
	private Rect Options_ShadowDistanceBox_ScreenRect       = new Rect(690, 926, 432, 84);
	/// <summary>
	/// The disabled-shadows label and the slider share almost the same place because only one of
	/// them is drawn, depending on the quality level.
	/// </summary>
	private Rect Options_ShadowsDisabled_ScreenRect         = new Rect(700, 940, 412, 50);
	private Rect Options_ShadowSlider_ScreenRect			= new Rect(700, 950, 412, 50);

	private Rect Options_BackButton_ScreenRect				= new Rect(1400, 1100, 400, 100);

	private Rect Options_MirrorQualityBoxHeader_ScreenRect = new Rect(390, 1055, 350, 50);
	private Rect Option_MirrorQualityBox_ScreenRect       = new Rect(390, 1106, 350, 141);

	/// <summary>
	/// Three 40 pixel rows spaced 47 pixels apart inside the 141 pixel box.
	/// </summary>
	private Rect Options_MirrorQualityOff_ScreenRect		= new Rect(391, 1107, 348, 40);
	private Rect Options_MirrorQualityLow_ScreenRect		= new Rect(391, 1154, 348, 40);
	private Rect Options_MirrorQualityHigh_ScreenRect		= new Rect(391, 1201, 348, 40);

	private Rect Options_ParticleComplexityBoxHeader_ScreenRect = new Rect(800, 1055, 500, 50);
	private Rect Options_ParticleComplexityBox_ScreenRect       = new Rect(800, 1105, 500, 100);
	private Rect Options_ParticleComplexitySlider_ScreenRect			= new Rect(810, 1130, 480, 50);

	//---------------
	// Initialisation
	//---------------
	
	void Awake()
	{
		// Only the game and audio managers are cached here; the camera manager is looked up again
		// on every draw.
		GameManager = GI_GameManager.Instance;
		AudioManager = GI_AudioManager.Instance;
	}
	
	//---------------
	// OnGUI
	//---------------
	void OnGUI()
	{
		// Forces the cursor visible every frame so the menu stays usable whatever set it hidden
		// before.
		Cursor.visible = true;
		GUI.skin=MySkin;
	
		// Integer screen size divided by a float literal yields a float ratio; an integer divisor
		// would truncate these ratios.
		rx = Screen.width / 1920F;
		ry = Screen.height / 1280F;

		Matrix4x4 old = GUI.matrix;
		// Every rectangle below is written in design pixels; this matrix scales them by rx and ry.
		// For a 960 by 640 screen both are 0.5, so a button at x 1512 lands at screen x 756.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(rx, ry, 1));

		switch (DisplayMode)
		{
		case GI_GUIMainMenuDisplayMode.Main:
			ShowMainMenu();
			break;
		case GI_GUIMainMenuDisplayMode.Options:
			ShowOptions();
			break;
		}
		
		// Restoring the previous matrix keeps the scaling from leaking into GUI drawn elsewhere.
		GUI.matrix = old;
	}
	
	void ShowOptions()
	{
		// Background texture
		if (Options_Background)
		{
			GUI.DrawTexture(Background_ScreenRect, Options_Background);
		}

		// Fetched each draw rather than in Awake, so a camera manager that becomes available later
		// is still picked up.
		CameraManager = GI_RaceCameraManager.Instance;
		if (CameraManager != null)
		{
			// Targets are multiplied by rx and ry because the camera viewport is set in screen
			// pixels, not through the GUI matrix; on a 960 by 640 screen the options target is (0,
			// 30, 960, 512). Switching from the main menu changes the width from 1450 to 1920
			// design pixels, so the viewport is reset once per switch.
			if (	OldViewportRect.x != 0 || 
				OldViewportRect.y != 60 * ry ||
				OldViewportRect.width != 1920 * rx ||
				OldViewportRect.height != 1024 * ry)
			{
				Rect newRect = new Rect(0, 60 * ry, 1920 * rx, 1024 * ry);
				CameraManager.SetViewportRect(newRect);
				OldViewportRect = newRect;
			}
		}
		// Tab Buttons
		if (GUI.Button(Options_VideoTab_ScreenRect, "Video", CurrentTab == GI_GUIMainMenuTab.Video ? "Big Tab Selected" : "Big Tab"))
		{
			CurrentTab = GI_GUIMainMenuTab.Video;
		}
		if (GUI.Button(Options_AudioTab_ScreenRect, "Audio", CurrentTab == GI_GUIMainMenuTab.Audio ? "Big Tab Selected" : "Big Tab"))
		{
			CurrentTab = GI_GUIMainMenuTab.Audio;
		}
		if (GUI.Button(Options_GameTab_ScreenRect, "Game", CurrentTab == GI_GUIMainMenuTab.Game ? "Big Tab Selected" : "Big Tab"))
		{
			CurrentTab = GI_GUIMainMenuTab.Game;
		}
		GUI.Box(Options_Window_ScreenRect, string.Empty);
		if(CurrentTab == GI_GUIMainMenuTab.Video)
		{
			// Scrollable area
			
			// Resolutions left box
			VideoScrollPos = GUI.BeginScrollView(new Rect(350, 480, 1140, 570), VideoScrollPos, 
																new Rect(350, 480, 1120, 800), false, false);
			// Running y position for the list rows; each row takes 40 pixels plus a 2 pixel gap.
			float ypos = 550;

			// Header
			GUI.Box(Options_ResolutionsHeader_ScreenRect, "Display Resolutions", "Table Sub Header");

			// Body
			GUI.Box(Options_Resolutions_ScreenRect, string.Empty, "TextArea");
			
			// Scrolling
			ResolutionListScrollPos = GUI.BeginScrollView(Options_ResolutionsViewport_ScreenRect, ResolutionListScrollPos, new Rect(390, 550, 400, Screen.resolutions.Length * 42));
			
			Resolution currentRes = Screen.currentResolution;
			foreach (Resolution res in Screen.resolutions)
			{
				bool selected = false;
				string style = "Table Row";
				// A resolution counts as current only if width, height and refresh rate all match
				// Screen.currentResolution.
				if (res.width == currentRes.width && res.height == currentRes.height && res.refreshRate == currentRes.refreshRate)
				{
					selected = true;
				}
				
				if (selected)
				{
					style = "Selected Table Row";
				}
				
				GUI.Label(new Rect(392, ypos, 396, 40), 
				          res.width + " x " + res.height + " at " + res.refreshRate + " Hertz",
				          style);
				
				// The current resolution gets no button, so clicking it does nothing; other rows
				// lay a transparent button over their label.
				if (!selected)
				{
					if (GUI.Button(new Rect(392, ypos, 396, 40), " ", "Selectable Item"))
					{
						// Applies the chosen mode in full screen with that row's refresh rate.
						Screen.SetResolution(res.width, res.height, true, res.refreshRate);
					}
				}
				ypos += 42;
			}
			
			GUI.EndScrollView();

			// Quality
			GUI.Box(Options_QualityBoxHeader_ScreenRect, "Quality Preset", "Table Sub Header");
			GUI.Box(Options_QualityBox_ScreenRect, string.Empty, "TextArea");
			
			// Scrolling
			int qualitylevels = QualitySettings.names.Length;
			// Same 42 pixel row layout as the resolution list, with one row per quality level
			// name.
			QualityPresetsScrollPos = GUI.BeginScrollView(Options_QualityViewport_ScreenRect, QualityPresetsScrollPos, new Rect(870, 550, 400, qualitylevels * 42));
			ypos = 550;
			
			for (int i = 0; i < qualitylevels; i++)
			{
				bool selected = false;
				string style = "Table Row";
				if (QualitySettings.GetQualityLevel() == i)
				{
					selected = true;
				}
				
				if (selected)
				{
					style = "Selected Table Row";
				}
				
				GUI.Label(new Rect(872, ypos, 246, 40), 
				          QualitySettings.names[i],
				          style);
				
				// Unlike the resolution list, every quality row has a button, including the active
				// one, so clicking it again reapplies the preset defaults below.
				if (GUI.Button(new Rect(872, ypos, 246, 40), " ", "Selectable Item"))
				{
					QualitySettings.SetQualityLevel(i);
					// Choosing a preset also resets related settings by index: level 3 gives
					// particle complexity 60 and shadow distance 120, and level 5 gives 100 and
					// 200, both inside the slider ranges used further down.
					PlayerPrefs.SetInt("Particle Complexity", i * 20);
					PlayerPrefs.SetInt("Shadow Distance", i * 40);
					QualitySettings.shadowDistance = i * 40;

					// Mirror quality follows the preset: levels 0 to 2 store 0, levels 3 and 4
					// store 1, and level 5 and above store 2.
					if (i < 3)
					{
						PlayerPrefs.SetInt("Mirror Quality", 0);
					}
					else if (i < 5)
					{
						PlayerPrefs.SetInt("Mirror Quality", 1);
					}
					else
					{
						PlayerPrefs.SetInt("Mirror Quality", 2);
					}
				}
				ypos += 42;
			}
			
			GUI.EndScrollView();

			// V-Sync
			GUI.Box(Options_VSyncBoxHeader_ScreenRect, "V-Sync Enabled", "Table Sub Header");
			GUI.Box(Options_VSyncBox_ScreenRect, string.Empty, "TextArea");
			int vSyncCount = QualitySettings.vSyncCount;
			// Any positive vSyncCount counts as enabled; only the option that is not active gets a
			// clickable button, and turning it on always stores 1.
			if (vSyncCount > 0)
			{
				GUI.Label(Options_VSyncYES_ScreenRect, "Yes", "Selected Table Row");
				GUI.Label(Options_VSyncNO_ScreenRect, "No", "Table Row");

				if (GUI.Button(Options_VSyncNO_ScreenRect, string.Empty, "Selectable Item"))
				{
					QualitySettings.vSyncCount = 0;
				}
			}
			else
			{
				GUI.Label(Options_VSyncYES_ScreenRect, "Yes", "Table Row");
				if (GUI.Button(Options_VSyncYES_ScreenRect, string.Empty, "Selectable Item"))
				{
					QualitySettings.vSyncCount = 1;
				}
				GUI.Label(Options_VSyncNO_ScreenRect, "No", "Selected Table Row");
			}
			
			string SummaryContent = string.Empty;
			// Summary text exists for quality levels 0 to 5; any other level leaves the summary
			// box empty.
			switch (QualitySettings.GetQualityLevel())
			{
			case 0:
				SummaryContent = "This preset uses no per pixel lights during its lighting computations. " +
					"It also renders no shadows which greatly diminshes the visual quality and realism.\n\n" +
					"Textures are rendered at 1/8 the highest resolution making it ideal for cards with very limited GPU memory.\n\n" +
					"Soft Particles and Anisotropic Texture Filtering are also disabled to provide an extra speed boost for low spec systems.";
				break;
				
			case 1:
				SummaryContent = "This preset uses 1 per pixel light during its lighting computations. " +
					"It also renders no shadows which greatly diminshes the visual quality and realism.\n\n" +
					"Textures are rendered at 1/4 the highest resolution making it ideal for cards with limited GPU memory.\n\n" +
					"Soft Particles and Anisotropic Texture Filtering are also disabled to provide an extra speed boost for low spec systems.";
				break;
			case 2:
				SummaryContent = "This preset uses 1 per pixel light during its lighting computations.\n\n" +
					"It renders Hard Shadows only and does not use Parallel Split Shadow Mapping for its directional light sources. " +
					"This makes shadowing faster on slower systems.\n\n" +
					"Textures are rendered at 1/2 resolution making it ideal for systems with low to average GPU memory." +
					"\n\nSoft Shadows and Anisotropic Filtering are also disabled.";
				break;
			case 3:
				SummaryContent = "This preset uses 2 per pixel lights during its lighting computations.\n\n" +
					"It renders soft shadows at medium resolution and performs Parallel Split Shadow Mapping " +
					"using 2 cascades for vastly improved shadow quality for directional light sources.\n\n" +
					"Textures are rendered at the highest resolution using Anisotropic Filtering." +
					"\n\nSoft Particle rendering is disabled.";
				break;
			case 4:
				SummaryContent = "This preset uses 4 per pixel lights during its lighting computations.\n\n" +
					"It renders soft shadows at high resolution and performs Parallel Split Shadow Mapping " +
					"using 4 cascades for vastly improved shadow quality for directional light sources.\n\n" +
					"Textures are rendered at the highest resolution using Anisotropic Filtering." +
					"\n\nSoft Particle rendering is also enabled for better quality special effects.";
				break;
			case 5:
				SummaryContent = "This preset uses 4 per pixel lights during its lighting computations.\n\n" +
					"It renders soft shadows at VERY high resolution and performs Parallel Split Shadow Mapping " +
					"using 4 cascades for the very highest shadow quality.\n\n" +
					"Textures are rendered at the highest resolution using Anisotropic Filtering." +
					"\n\nSoft Particle rendering is also enabled for better quality special effects.";
				break;
			}
			
			GUI.Box(Options_SummaryBoxHeader_ScreenRect, "Preset Summary", "Info Text Box");
			GUI.Box(Options_SummaryBox_ScreenRect, SummaryContent, "Paragraph");
			
			// Shadow Distance
			GUI.Box(Options_ShadowDistanceBoxHeader_ScreenRect, "Shadow Distance", "Table Sub Header");
			GUI.Box(Options_ShadowDistanceBox_ScreenRect, string.Empty, "Tab");

			// The shadow slider is only offered for quality levels above 1; levels 0 and 1 show a
			// label instead.
			if (QualitySettings.GetQualityLevel() > 1)
			{
				// The slider writes back into QualitySettings.shadowDistance on every frame it is
				// drawn, clamped to 0 through 250.
				QualitySettings.shadowDistance = 
					GUI.HorizontalSlider(Options_ShadowSlider_ScreenRect, 
					                            QualitySettings.shadowDistance, 
					                            0, 
					                            250);
			}
			else
			{
				GUI.Label(Options_ShadowsDisabled_ScreenRect, "Shadows disabled on this preset", "Table Row Centered");
			}

			// Mirror Quality
			GUI.Box(Options_MirrorQualityBoxHeader_ScreenRect, "Rear View Mirror Quality", "Table Sub Header");
			GUI.Box(Option_MirrorQualityBox_ScreenRect, string.Empty, "TextArea");
			// A missing preference reads as 0; the stored value is matched against
			// GI_MirrorQuality cast to int, while the buttons write 0, 1 and 2 directly.
			int MirrorPref = PlayerPrefs.GetInt("Mirror Quality", 0);
			// Each case draws all three labels, highlights the active one and puts buttons only on
			// the other two; a stored value matching no case draws no rows.
			switch (MirrorPref)
			{
			case (int)GI_MirrorQuality.Off :
				GUI.Label(Options_MirrorQualityOff_ScreenRect, "Off", "Selected Table Row");
				GUI.Label(Options_MirrorQualityLow_ScreenRect, "Low", "Table Row");
				GUI.Label(Options_MirrorQualityHigh_ScreenRect, "High", "Table Row");

				if (GUI.Button(Options_MirrorQualityLow_ScreenRect, string.Empty, "Selectable Item"))
				{
					PlayerPrefs.SetInt("Mirror Quality", 1);
				}
				if (GUI.Button(Options_MirrorQualityHigh_ScreenRect, string.Empty, "Selectable Item"))
				{
					PlayerPrefs.SetInt("Mirror Quality", 2);
				}
				break;
			case (int)GI_MirrorQuality.Low :
				GUI.Label(Options_MirrorQualityOff_ScreenRect, "Off", "Table Row");
				GUI.Label(Options_MirrorQualityLow_ScreenRect, "Low", "Selected Table Row");
				GUI.Label(Options_MirrorQualityHigh_ScreenRect, "High", "Table Row");

				if (GUI.Button(Options_MirrorQualityOff_ScreenRect, string.Empty, "Selectable Item"))
				{
					PlayerPrefs.SetInt("Mirror Quality", 0);
				}
				if (GUI.Button(Options_MirrorQualityHigh_ScreenRect, string.Empty, "Selectable Item"))
				{
					PlayerPrefs.SetInt("Mirror Quality", 2);
				}
				break;
			case (int)GI_MirrorQuality.High :
				GUI.Label(Options_MirrorQualityOff_ScreenRect, "Off", "Table Row");
				GUI.Label(Options_MirrorQualityLow_ScreenRect, "Low", "Table Row");
				GUI.Label(Options_MirrorQualityHigh_ScreenRect, "High", "Selected Table Row");

				if (GUI.Button(Options_MirrorQualityOff_ScreenRect, string.Empty, "Selectable Item"))
				{
					PlayerPrefs.SetInt("Mirror Quality", 0);
				}
				if (GUI.Button(Options_MirrorQualityLow_ScreenRect, string.Empty, "Selectable Item"))
				{
					PlayerPrefs.SetInt("Mirror Quality", 1);
				}
				break;
			}

			// Particle Complexity
			GUI.Box(Options_ParticleComplexityBoxHeader_ScreenRect, "Particle Effects Complexity %", "Table Sub Header");
			GUI.Box(Options_ParticleComplexityBox_ScreenRect, string.Empty, "Tab");
			// Read, slid and written back every frame the tab is visible, defaulting to 100 when
			// unset; the float slider value is truncated, so 59.9 is stored as 59.
			PlayerPrefs.SetInt("Particle Complexity", (int)GUI.HorizontalSlider(Options_ParticleComplexitySlider_ScreenRect, 
				                                                                   PlayerPrefs.GetInt("Particle Complexity", 100), 
				                                                                   0, 
				                                                                   100));

			// Closes the outer video scroll view opened at the top of this tab; the two inner list
			// views were already closed.
			GUI.EndScrollView();
		}
		else if (CurrentTab == GI_GUIMainMenuTab.Audio)
		{
			// The whole audio tab is skipped when no audio manager was found in Awake, leaving
			// only the empty window box.
			if (AudioManager != null)
			{
			// Music Volume
			GUI.Box(new Rect(354, 560, 220, 100), "Music", "Yellow Text Shadow");
				GUI.Box(new Rect(350, 556, 220, 100), "Music", "Yellow Text");

			float newVol = GUI.HorizontalSlider(new Rect(600, 600, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.Music), 0, 1);
			// The volume scale ranges from 0 to 1 and is only sent to the audio manager when the
			// slider actually changed it.
			if (newVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.Music))
			{
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.Music, newVol);
			}
			
			// Scene Volume
				GUI.Box(new Rect(354, 660, 220, 100), "Scene", "Yellow Text Shadow");
				GUI.Box(new Rect(350, 656, 220, 100), "Scene", "Yellow Text");
			newVol = GUI.HorizontalSlider(new Rect(600, 700, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.Scene), 0, 1);
			if (newVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.Scene))
			{
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.Scene, newVol);
			}
			
			// Car Volume
				GUI.Box(new Rect(354, 760, 220, 100), "Car", "Yellow Text Shadow");
				GUI.Box(new Rect(350, 756, 220, 100), "Car", "Yellow Text");
			// The Car slider controls the GI_AudioTrack.Track1 volume.
			newVol = GUI.HorizontalSlider(new Rect(600, 800, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.Track1), 0, 1);
			if (newVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.Track1))
			{
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.Track1, newVol);
			}

			// GUI Volume
				GUI.Box(new Rect(354, 860, 220, 100), "GUI", "Yellow Text Shadow");
				GUI.Box(new Rect(350, 856, 220, 100), "GUI", "Yellow Text");
			newVol = GUI.HorizontalSlider(new Rect(600, 900, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.UI), 0, 1);
			if (newVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.UI))
			{
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.UI, newVol);
			}
		}
		}
		else if (CurrentTab == GI_GUIMainMenuTab.Game)
		{
			// Vertical shift applied to the steering wheel and lap-reporting rows, so both rows
			// can move together.
			float offset = 180;
			GUI.Label(new Rect(550, 540, 380, 100), 
			          "Controller Throttle Mode",
			          "Info Text");

			GUI.Label(new Rect(549, 589, 400, 400), 
			          "If you are using a joypad, joystick or other form of controller, please choose the method " +
			          "with which to control acceleration and\nbraking in the game.",
			          "Paragraph");
			Rect AxisButtonRect = new Rect(950, 540, 246, 40);
			Rect ButtonButtonRect = new Rect(950, 582, 246, 40);
			Rect TriggerButtonRect = new Rect(950, 624, 246, 40);
			Rect ThrottleModeBox = new Rect(948, 541, 250, 126);

			GUI.Box(ThrottleModeBox, string.Empty, "TextArea");
			
			// Throttle mode is stored as 0, 1 or 2 and defaults to 0; each case highlights the
			// active row, adds buttons to the other two and saves at once when one is clicked. Any
			// other stored value draws no rows.
			int ThrottleMode = PlayerPrefs.GetInt("Throttle Mode", 0);
			if (ThrottleMode == 0)
			{
			     GUI.Label(AxisButtonRect, "Axis", "Selected Table Row");
			     GUI.Label(ButtonButtonRect, "Buttons", "Table Row");
			     GUI.Label(TriggerButtonRect, "Triggers (X-Box 360)", "Table Row");

			     if (GUI.Button(ButtonButtonRect, "", "Selectable Item"))
			     {
			          PlayerPrefs.SetInt("Throttle Mode", 1);
					PlayerPrefs.Save();
			     }

				if (GUI.Button(TriggerButtonRect, "", "Selectable Item"))
				{
					PlayerPrefs.SetInt("Throttle Mode", 2);
					PlayerPrefs.Save();
				}
			}
			else if (ThrottleMode == 1)
			{
			     GUI.Label(AxisButtonRect, "Axis", "Table Row");
			     GUI.Label(ButtonButtonRect, "Buttons", "Selected Table Row");
			     GUI.Label(TriggerButtonRect, "Triggers (X-Box 360)", "Table Row");

			     if (GUI.Button(AxisButtonRect, "", "Selectable Item"))
			     {
			          PlayerPrefs.SetInt("Throttle Mode", 0);
					PlayerPrefs.Save();
			     }
				
				if (GUI.Button(TriggerButtonRect, "", "Selectable Item"))
				{
					PlayerPrefs.SetInt("Throttle Mode", 2);
					PlayerPrefs.Save();
				}
			}
			else if (ThrottleMode == 2)
			{
			     GUI.Label(AxisButtonRect, "Axis", "Table Row");
			     GUI.Label(ButtonButtonRect, "Buttons", "Table Row");
			     GUI.Label(TriggerButtonRect, "Triggers (X-Box 360)", "Selected Table Row");
			     
			     if (GUI.Button(AxisButtonRect, "", "Selectable Item"))
			     {
			          PlayerPrefs.SetInt("Throttle Mode", 0);
					PlayerPrefs.Save();
			     }
				
				if (GUI.Button(ButtonButtonRect, "", "Selectable Item"))
				{
					PlayerPrefs.SetInt("Throttle Mode", 1);
					PlayerPrefs.Save();
				}
			}
			
			GUI.Label(new Rect(550, 516 + offset, 380, 50), 
			          "I am using a Steering Wheel", 
			          "Info Text");

			// Stored as an int, with 0 read as No and anything else as Yes.
			int isWheel = PlayerPrefs.GetInt("Is Wheel", 0);
			bool isBoolWheel = isWheel != 0;
        	// The toggle result is written back as 1 or 0 on every frame the tab is shown, without
        	// an explicit Save here.
        	PlayerPrefs.SetInt("Is Wheel", GUI.Toggle(new Rect(950, 516 + offset, 80, 50), isBoolWheel, isBoolWheel ? "Yes" : "No") ? 1 : 0);

			GUI.Label(new Rect(550, 576 + offset, 380, 100), 
			          "Register My Fastest Qualifying Laps with Redline Studio Server", 
			          "Info Text");
			GUI.Label(new Rect(549, 860, 700, 400), 
			          "Show off your fastest lap times with others in the Redline Studio community!\n\n" +
			          "Enable this feature if you would like your 'Qualifying Sessions' to submit your " +
			          "fastest lap times to the RS server for potential entry into our Community Lap Times " +
			          "Leaderboard.\n\nHave you got what it takes to achieve Pole Position?",
			          "Paragraph");

			Rect YesButtonRect = new Rect(950, 575 + offset, 246, 40);
			Rect NoButtonRect = new Rect(950, 617 + offset, 246, 40);
			Rect QualifyingLapToggleBox = new Rect(948, 576 + offset, 250, 84);

			GUI.Box(QualifyingLapToggleBox, string.Empty, "TextArea");
			
			// Only a stored 1 counts as enabled; a missing or any other value shows No as selected
			// and offers the Yes button.
			int isCommunityLapsReportingEnabled = PlayerPrefs.GetInt("Network Enabled", 0);
			if (isCommunityLapsReportingEnabled == 1)
			{
				GUI.Label(YesButtonRect, "Yes", "Selected Table Row");
				GUI.Label(NoButtonRect, "No", "Table Row");

				if (GUI.Button(NoButtonRect, "", "Selectable Item"))
				{
					PlayerPrefs.SetInt("Network Enabled", 0);
					PlayerPrefs.Save();
				}
			}
			else
			{
				GUI.Label(YesButtonRect, "Yes", "Table Row");
				
				if (GUI.Button(YesButtonRect, "", "Selectable Item"))
				{
					PlayerPrefs.SetInt("Network Enabled", 1);
					PlayerPrefs.Save();
				}
				GUI.Label(NoButtonRect, "No", "Selected Table Row");
			}
		}

		// Back Button
		if (GUI.Button(Options_BackButton_ScreenRect, "Back to Main menu"))
		{
			// Leaving the options screen switches back to the main menu; the next draw resets the
			// camera viewport to the narrower main menu width.
			DisplayMode = GI_GUIMainMenuDisplayMode.Main;
			
			PlayerPrefs.SetInt("VSync", QualitySettings.vSyncCount);
			// Shadow distance is truncated to an int when stored, so 123.8 becomes 123.
			PlayerPrefs.SetInt("Shadow Distance", (int)QualitySettings.shadowDistance);
			
			if (AudioManager != null)
			{
				// Volumes are stored as whole percentages: a scale of 0.75 is saved as 75.
				PlayerPrefs.SetInt("Music Volume", (int)(AudioManager.GetTrackVolumeScale(GI_AudioTrack.Music) * 100));
				PlayerPrefs.SetInt("Scene Volume", (int)(AudioManager.GetTrackVolumeScale(GI_AudioTrack.Scene) * 100));
				PlayerPrefs.SetInt("Car Volume", (int)(AudioManager.GetTrackVolumeScale(GI_AudioTrack.Track1) * 100));
				PlayerPrefs.SetInt("UI Volume", (int)(AudioManager.GetTrackVolumeScale(GI_AudioTrack.UI) * 100));
				
				// The explicit save is inside the audio manager branch, so it runs only when an
				// audio manager exists.
				PlayerPrefs.Save();
			}
		}
	}

	void ShowMainMenu()
	{
		// Background texture
		if (Main_Background)
		{
			GUI.DrawTexture(Background_ScreenRect, Main_Background);
		}

		CameraManager = GI_RaceCameraManager.Instance;
		if (CameraManager != null)
		{
			// Same change check as on the options screen, but with a 1450 design pixel wide
			// viewport, leaving the right-hand strip for the button column.
			if (	OldViewportRect.x != 0 || 
				OldViewportRect.y != 60 * ry ||
				OldViewportRect.width != 1450 * rx ||
				OldViewportRect.height != 1024 * ry)
			{
				Rect newRect = new Rect(0, 60 * ry, 1450 * rx, 1024 * ry);
				CameraManager.SetViewportRect(newRect);
				OldViewportRect = newRect;
			}
		}
		// Show Buttons
		if (GameManager != null)
		{
			// The season counts as in progress if the tournament or stage index is above 0 or a
			// qualifying time other than infinity is stored; otherwise the first button starts a
			// new season.
			if (GameManager.GetCurrentTournament() > 0 ||
			    GameManager.GetCurrentStage() > 0 ||
			    GameManager.GetPlayerQualifyingTime() != Mathf.Infinity)
			{
				if (GUI.Button(Main_Button1_ScreenRect, "Continue Season"))
				{
					GameManager.ShowNextStage();
				}
			}
			else
			{	
				if (GUI.Button(Main_Button1_ScreenRect, "Start New Season"))
				{
					// The new season is set up before ShowNextStage is called, so the next stage
					// is shown for the fresh season.
					GameManager.StartNewSeason();
					GameManager.ShowNextStage();
				}
			}
		}

		if (GUI.Button(Main_Button2_ScreenRect, new GUIContent("Quick Race")))
		{
			// Unlike the first and fourth buttons, this call runs without a null check on
			// GameManager.
			GameManager.ShowQuickRaceSelection();
		}
		
		if (GUI.Button(Main_Button3_ScreenRect, new GUIContent("Options")))
		{
			// Only switches the mode; the options screen starts drawing on the next OnGUI pass.
			DisplayMode = GI_GUIMainMenuDisplayMode.Options;
		}
	   
		if (GUI.Button(Main_Button4_ScreenRect, new GUIContent("My Profile")))
		{
			if (GameManager != null)
			{
				GameManager.ShowPlayerProfile();
			}
		}
		
		if (GUI.Button(Main_Button5_ScreenRect, new GUIContent("Trophy Room")))
		{
			GameManager.ShowTrophyRoom();
		}

		if (GUI.Button(Main_Button6_ScreenRect, new GUIContent("Quit Game")))
		{
			// The Quit Game button calls ShowCredits rather than closing the application from this
			// class.
			GameManager.ShowCredits();
		}
	}
}
