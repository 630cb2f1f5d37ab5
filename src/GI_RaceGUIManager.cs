/*
 * Draws the in-race heads-up display and the pause and finish menus with Unity's immediate-mode
 * GUI. Awake caches the track and game manager singletons. Other code must call SetActor before
 * anything is drawn, and SetGUILayout picks which panels appear. Pause, RaceFinish and
 * EnqueueMessage change state that OnGUI reads. Each OnGUI call draws exactly one of four things,
 * checked in this order: the finish screen, the pause menu, the start countdown, or the live HUD.
 * The live HUD shows lap and time stats, a five-row standings window, a finish banner, messages
 * and the speedometer. Messages wait in a queue and are shown one at a time, timed by repaint
 * events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Most layout rects below are in a 1680x1050 reference space that OnGUI scales to the real screen.
/// The speedometer methods work in real screen pixels instead.
/// </summary>
public class GI_RaceGUIManager : MonoBehaviour
{
    // Pointers to other objects
    private GI_RaceTrackManager TrackManager;
    private GI_GameManager GameManager;
    /// <summary>
    /// Driver whose stats the HUD shows; while it is null OnGUI draws nothing.
    /// </summary>
    private GI_RaceDriverAbstractController Actor;
    /// <summary>
    /// Car component on the actor, used only for the engine, brake and steering health lights.
    /// </summary>
    private Car TheCar;

    /// <summary>
    /// Smoothed needle speed kept between calls; only the medium-resolution speedometer uses it.
    /// </summary>
    private float Speed;
    
    public GUISkin RaceSkin;
    public Texture2D HeaderGraphic;
    public Texture2D ChequeredFlag;

    /// <summary>
    /// Each gauge part comes in three texture sets, and OnGUI picks one by screen height: under
    /// 768, under 1050, or larger.
    /// </summary>
    public Texture2D SpeedoLOW;
    public Texture2D SpeedoMED;
    public Texture2D SpeedoHIGH;

    public Texture2D SpeedoNeedleLOW;
    public Texture2D SpeedoNeedleMED;
    public Texture2D SpeedoNeedleHIGH;

    public Texture2D SpeedoGaugesLOW;
    public Texture2D SpeedoGaugesMED;
    public Texture2D SpeedoGaugesHIGH;

    public Texture2D RearViewMirror;

    // Countdown stuff
    public Texture2D CountdownTexture;
    /// <summary>
    /// Countdown value last seen. It starts at -1 so the first real value (0 to 3) differs from it
    /// and triggers its sound.
    /// </summary>
    private int CurrentCountdown = -1;
    /// <summary>
    /// Four UV quadrants of CountdownTexture, indexed directly by the countdown value 0 to 3.
    /// </summary>
    Rect[] Countdown_TexRectArray = new Rect[] {
                                                    new Rect(0.5f, 0, 0.5f, 0.5f),
                                                    new Rect(0, 0, 0.5f, 0.5f),
                                                    new Rect(0.5f, 0.5f, 0.5f, 0.5f),
                                                    new Rect(0, 0.5f, 0.5f, 0.5f)
                                                };

    // Test for hiding entire GUI for a short time
    private bool RenderGUI = true;

    // Lists of messages to show on GUI, Queue for taking the messages off the queue
	private Queue<GI_GUIMessageInfo> Messages = new Queue<GI_GUIMessageInfo>();
	/// <summary>
	/// Message now on screen. It is replaced at once by non-normal or actor-owned messages and
	/// otherwise filled from Messages when it expires.
	/// </summary>
	private GI_GUIMessageInfo CurrentMessage = null;
	/// <summary>
	/// Seconds the current message has been shown. Zero means it has not been measured yet, so
	/// OnGUI computes MessageSize on that pass.
	/// </summary>
	private float MessageTimer = 0;
	/// <summary>
	/// Pixel size of the current message text under custom style 4, used to centre the label.
	/// </summary>
	private Vector3 MessageSize = Vector2.zero;
    private bool RacePaused = false;
    private bool RaceFinished = false;

    // Layouts
    private bool ShowGauges = false;
    /// <summary>
    /// ShowRaceStats is read only by the early-out test in OnGUI; the lap, time and position labels
    /// are drawn whenever the live HUD is drawn.
    /// </summary>
    private bool ShowRaceStats = false;
    private bool ShowMirror = false;
    /// <summary>
    /// Loaded from player preferences in Awake. The mirror texture is drawn only when this is not
    /// Disabled and ShowMirror is set.
    /// </summary>
    private GI_MirrorQuality MirrorQuality = GI_MirrorQuality.Disabled;

    // Skin Rects

    // Lights
    private Rect EngineLight_ScreenRect_LOW = new Rect(50, 95, 28, 28);
    /// <summary>
    /// Light positions per speedometer tier, in pixels relative to the speedometer group's origin,
    /// because they are drawn inside BeginGroup(speedoScreenRect).
    /// </summary>
    private Rect BrakingLight_ScreenRect_LOW = new Rect(81, 112, 28, 28);
    private Rect SteeringLight_ScreenRect_LOW = new Rect(108, 95, 28, 28);

    private Rect EngineLight_ScreenRect_MED = new Rect(74, 135, 34, 34);
    private Rect BrakingLight_ScreenRect_MED = new Rect(110, 155, 34, 34);
    private Rect SteeringLight_ScreenRect_MED = new Rect(146, 135, 34, 34);

    private Rect EngineLight_ScreenRect_HIGH = new Rect(76, 145, 42, 42);
    private Rect BrakingLight_ScreenRect_HIGH = new Rect(124, 170, 42, 42);
    private Rect SteeringLight_ScreenRect_HIGH = new Rect(167, 145, 42, 42);

    /// <summary>
    /// UV rects into the gauge texture. The columns at x 0, 0.35 and 0.7 pick engine, brake or
    /// steering. The rows at y 0, 0.363 and 0.67 pick red, green or amber.
    /// </summary>
    private Rect EngineLight_TexRect_RED        = new Rect(0.0f, 0.00f, 0.3f, 0.3f);
    private Rect EngineLight_TexRect_AMBER      = new Rect(0.0f, 0.67f, 0.3f, 0.3f);
    private Rect EngineLight_TexRect_GREEN      = new Rect(0.0f, 0.363f, 0.3f, 0.3f);

    private Rect BrakingLight_TexRect_RED       = new Rect(0.35f, 0.0f, 0.3f, 0.3f);
    private Rect BrakingLight_TexRect_AMBER     = new Rect(0.35f, 0.67f, 0.3f, 0.3f);
    private Rect BrakingLight_TexRect_GREEN     = new Rect(0.35f, 0.363f, 0.3f, 0.3f);

    private Rect SteeringLight_TexRect_RED      = new Rect(0.7f, 0.0f, 0.3f, 0.3f);
    private Rect SteeringLight_TexRect_AMBER    = new Rect(0.7f, 0.67f, 0.3f, 0.3f);
    private Rect SteeringLight_TexRect_GREEN    = new Rect(0.7f, 0.363f, 0.3f, 0.3f);
    
    // Race Stats
    private Rect Group1_ScreenRect = new Rect(10, 10, 600, 220);
    /// <summary>
    /// Positions inside Group1. Each shadow rect is offset a few units down and right of its text
    /// rect, so the shadow shows behind the text.
    /// </summary>
    private Rect CurrentLapShadow_ScreenRect = new Rect(4, 4, 600, 40);
    private Rect CurrentLap_ScreenRect = new Rect(0, 0, 600, 40);
    private Rect BestTimeShadow_ScreenRect = new Rect(2, 92, 600, 40);
    private Rect BestTime_ScreenRect = new Rect(0, 90, 600, 40);
    private Rect LapTimeShadow_ScreenRect = new Rect(2, 152, 600, 40);
    private Rect LapTime_ScreenRect = new Rect(0, 150, 600, 40);

    /// <summary>
    /// Group2 sits at x 1070 and is 600 wide, so its right edge is at the 1680 reference width,
    /// where the right-aligned position text ends.
    /// </summary>
    private Rect Group2_ScreenRect = new Rect(1070, 10, 600, 200);
    private Rect PositionShadow_ScreenRect = new Rect(4, 4, 600, 40);
    private Rect Position_ScreenRect = new Rect(0, 0, 600, 40);

    // Finish / Rear View Mirror
    private Rect RearViewMirror_ScreenRect = new Rect(540, 10, 600, 214);
    /// <summary>
    /// Finish banner text and chequered flag, both drawn directly under the scaled matrix rather
    /// than inside a group.
    /// </summary>
    private Rect FinishPosition_ScreenRect = new Rect(586, 497, 512, 256);
    private Rect ChequeredFlag_ScreenRect = new Rect(584, 269, 512, 256);

    // Start / Finish
    private Rect Group3_ScreenRect = new Rect(1270, 125, 350, 175);

    // EndRace
    private Rect EndRace_ResultRect = new Rect(100, 100, 600, 600);

    //#########################################################################
    // MonoBehaviour

    void Awake()
    {
        // cache stuff
        TrackManager = GI_RaceTrackManager.Instance;
        // Both singletons are read once here. OnGUI returns early without a track manager, while a
        // missing game manager only disables the menu buttons and forces race type Race.
        GameManager = GI_GameManager.Instance;

        // clear some stuff
        CurrentMessage = null;
        MessageTimer = 0f;
        MessageSize = Vector2.zero;
        Messages.Clear();
        RacePaused = false;

        // Mirror setting stored as an int under the key "Mirror Quality". When the key is missing
        // it defaults to Disabled.
        MirrorQuality = (GI_MirrorQuality)PlayerPrefs.GetInt("Mirror Quality", (int)GI_MirrorQuality.Disabled);

        if (GameManager)
        {
            // Lets the game manager hide the whole GUI; without a game manager RenderGUI stays
            // true.
            RenderGUI = GameManager.RenderRaceGUI;
        }
    }

	// Called to enqueue a new message to show on the GUI
    public void EnqueueMessage(GI_GUIMessageInfo messageInfo, GI_GUIMessagePriority priority = GI_GUIMessagePriority.Normal)
	{
		// Null messages are ignored.
		if (messageInfo != null)
		{
            // Normal-priority messages from other drivers wait their turn in the queue. Any higher
            // priority, or any message from the HUD's own actor, replaces the current message at
            // once.
            if (priority == GI_GUIMessagePriority.Normal && messageInfo.TheController != Actor)
            {
                Messages.Enqueue(messageInfo);
            }
            else
            {
                // Resetting the timer to 0 makes the next OnGUI pass re-measure the text and
                // restart the display duration; whatever was showing is dropped, not requeued.
                CurrentMessage = messageInfo;
                MessageTimer = 0f;
            }
		}
	}

    /// <summary>
    /// Sets which panels appear. With all three false and the race not paused, OnGUI draws nothing.
    /// </summary>
    public void SetGUILayout(bool showGauges, bool showRaceStats, bool showMirror)
    {
        ShowGauges = showGauges;
        ShowRaceStats = showRaceStats;
        ShowMirror = showMirror;
    }

    // Actor to be used on the in game GUI
    public void SetActor(GI_RaceDriverAbstractController actor)
    {
        // Copy the AI car pointer
        Actor = actor;

        // Cache the Actor's car for showing MPH or RPM
        TheCar = actor.GetComponent<Car>();
    }

    /// <summary>
    /// Only sets the flag that OnGUI reads to show the pause menu; the menu's Continue button goes
    /// through the track manager instead of calling this.
    /// </summary>
    public void Pause(bool pause)
    {
        RacePaused = pause;
    }

    /// <summary>
    /// Latches the finish screen on; nothing in this class clears it.
    /// </summary>
    public void RaceFinish()
    {
        RaceFinished = true;
    }

    /// <summary>
    /// Unity may call this several times per frame, once per GUI event (layout, repaint, input), so
    /// per-frame work such as the message timer is gated on Repaint.
    /// </summary>
    void OnGUI()
    {
        // Always need an actor to access this GUI
        if (Actor == null || !TheCar || !TrackManager || !RenderGUI)
        {
            return;
        }

        // No point in rendering everything if false?
        if (!ShowGauges && !ShowMirror && !ShowRaceStats && !RacePaused)
        {
            // With every layout flag off and no pause, this returns before the finish screen and
            // before message handling, so queued messages do not advance.
            return;
        }

        // Set skin to use
        Cursor.visible = false;
        // The cursor is hidden on every HUD pass. The finish and pause branches turn it back on
        // for their buttons.
        GUI.skin = RaceSkin;

        // Cache some track manager info
        GI_RaceTrackManager_CompetitorInfo driverInfo = TrackManager.GetCompetitorInfo(Actor.TrackManagerID);
        // The actor's TrackManagerID must match an entry in the track manager, or nothing past
        // this point is drawn.
        if (driverInfo == null)
        {
            Debug.Log("GUI Error: Driver Info could not be fetched from the Track Manager. Track Manager returned null!");
            return;
        }

        // Without a game manager the HUD behaves as a normal race, not qualifying.
        GI_GameManager_RaceType RaceType = GI_GameManager_RaceType.Race;
        if (GameManager != null)
        {
            RaceType = GameManager.RaceType;
        }
        
        //#####################################################################

        float HorizontalScale = Screen.width / 1680.0f;
        // The layout was built for 1680x1050. For example, on a 1280x720 screen the scale is about
        // 0.762 by 0.686, so a rect at x 840 lands at about pixel 640.
        float VerticalScale = Screen.height / 1050.0f;
        Matrix4x4 unscaledGUIMatrix = GUI.matrix;
        // Every rect drawn until the matrix is restored is in reference units. Each branch that
        // returns early must put unscaledGUIMatrix back first.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(HorizontalScale, VerticalScale, 1f));
        
        // Display the finish position
        if (RaceFinished)
        {
            // Backdrop
            Cursor.visible = true;
            // Finish screen panel in reference units. The buttons and standings inside are placed
            // relative to its top-left corner.
            Rect finishScreenRect = new Rect(240, 125, 1200, 800);
            GUI.Box(finishScreenRect, "Race Finished");
            GUI.BeginGroup(finishScreenRect);

            // Replay and restart
            string finishMessage;
            if (RaceType == GI_GameManager_RaceType.Qualify)
            {
                finishMessage = "Qualifying";
            }
            else
            {
                finishMessage = "Racing";
            }

            if (GUI.Button(new Rect(650, 120, 500, 100), "Replay " + finishMessage))
            {
            }

            // Restart starts a new race of the current type through the game manager; with no game
            // manager the button does nothing.
            if (GUI.Button(new Rect(650, 250, 500, 100), "Restart " + finishMessage))
            {
                if (GameManager)
                {
                    GameManager.StartRace(GameManager.RaceType);
                }
            }

            if (GUI.Button(new Rect(650, 380, 500, 100), "Main Menu"))
            {
                if (GameManager)
                {
                    GameManager.ShowMainMenu();
                }
            }

            // Render positions
            int positionOffset = driverInfo.GetPosition();

            // Calc start of render
            int firstDriver = Mathf.Max(positionOffset - 2, 1);

            // Calc end of render
            int lastDriver = Mathf.Min(positionOffset + 2, TrackManager.Competitors.Count);

            // This is for when the players position is at the top / bottom of the league
            if (positionOffset - firstDriver < 2)
            {
                // The window targets five rows around the player. For example, in an 8-car field
                // at position 1, first is 1 and last starts at 3; the gap above is 0, so last
                // grows by 2 to 5.
                lastDriver += 2 - (positionOffset - firstDriver);
            }
            else if (lastDriver - positionOffset < 2)
            {
                // At the bottom of the field, for example position 8 of 8, first is 6 and last is
                // 8. The gap above is 2, so this branch moves first back by 2 to 4.
                firstDriver -= 2 - (lastDriver - positionOffset);
            }
        
            // Render racers around actor
            int count = 0;
            // Positions are 1-based. count is the row index, so rows stack 50 units apart starting
            // at y 120.
            for (int i = firstDriver; i <= lastDriver; ++i)
            {
                // If removed due to leaving the race then quit
                GI_RaceTrackManager_CompetitorStatus competitorStatus = GI_RaceTrackManager_CompetitorStatus.Invalid;
                // The status comes back through the ref argument and picks how the position cell
                // is drawn.
                string competitorName = TrackManager.GetCompetitorNameByPosition(i, ref competitorStatus);

                // Get the driver info
                GI_RaceTrackManager_CompetitorInfo otherDriver = TrackManager.GetCompetitorInfo(i - 1);
                // The info lookup passes i - 1 for position i. Rows whose info is null are skipped
                // without advancing count, so no gap is left.
                if (otherDriver == null)
                {
                    continue;
                }

                // Main actors position
                if (i == positionOffset)
                {
                    // In qualifying nothing is drawn for any row on this screen. Racing and
                    // finished drivers show their number, and retired ones show "-R-".
                    if (RaceType != GI_GameManager_RaceType.Qualify)
                    {
                        // Racing
                        if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Racing)
                        {
                            // Style 9 is used for racing and retired positions and style 11 for
                            // finished ones. The player's name uses style 5, while other names use
                            // style 4.
                            GUI.Label(new Rect(50, count * 50 + 120, 100, 40), i.ToString(), GUI.skin.customStyles[9]);
                        }
                        // Retired
                        else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Retired)
                        {
                            GUI.Label(new Rect(50, count * 50 + 120, 100, 40), "-R-", GUI.skin.customStyles[9]);
                        }
                        // Finished
                        else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Finished)
                        {
                            GUI.Label(new Rect(50, count * 50 + 120, 100, 40), i.ToString(), GUI.skin.customStyles[11]);
                        }

                        GUI.Label(new Rect(150, count * 50 + 125, 280, 35), competitorName, GUI.skin.customStyles[5]);
                    }
                }
                // Everyone else
                else
                {
                    if (RaceType != GI_GameManager_RaceType.Qualify)
                    {
                        // Racing
                        if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Racing)
                        {
                            GUI.Label(new Rect(50, count * 50 + 120, 100, 40), i.ToString(), GUI.skin.customStyles[9]);
                        }
                        // Retired
                        else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Retired)
                        {
                            GUI.Label(new Rect(50, count * 50 + 120, 100, 40), "-R-", GUI.skin.customStyles[9]);
                        }
                        // Finished
                        else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Finished)
                        {
                            GUI.Label(new Rect(50, count * 50 + 120, 100, 40), i.ToString(), GUI.skin.customStyles[11]);
                        }

                        GUI.Label(new Rect(150, count * 50 + 125, 280, 35), competitorName, GUI.skin.customStyles[4]);
                    }
                }
                // Advanced only for rows that were drawn.
                ++count;
            }
            
            GUI.EndGroup();
            // Restored before returning, since the live HUD code that would otherwise restore it
            // is skipped.
            GUI.matrix = unscaledGUIMatrix;
            return;
        }

        // Pause menu on GUI
        else if (RacePaused)
        {
            // Backdrop
            Cursor.visible = true;
            // Pause panel in reference units, centred horizontally (540 + 600/2 = 840, half of
            // 1680).
            Rect pauseScreenRect = new Rect(540, 325, 600, 600);
            GUI.Box(pauseScreenRect, "Race Paused");
            GUI.BeginGroup(pauseScreenRect);

            // Replay and restart
            string pauseMessage;
            if (RaceType == GI_GameManager_RaceType.Qualify)
            {
                pauseMessage = "Qualifying";
            }
            else
            {
                pauseMessage = "Racing";
            }

            // Continue Button
            if (GUI.Button(new Rect(50, 120, 500, 100), "Continue " + pauseMessage))
            {
                // Resumes through the track manager, which owns the pause state. RacePaused itself
                // changes only when Pause is called.
                TrackManager.PauseRace(false);
            }
            
            // Restart Button
            if (GUI.Button(new Rect(50, 250, 500, 100), "Restart " + pauseMessage))
            {
                if (GameManager)
                {
                    GameManager.StartRace(GameManager.RaceType);
                }
            }

            // Main menu Button
            if (GUI.Button(new Rect(50, 380, 500, 100), "Main Menu"))
            {
                if (GameManager)
                {
                    GameManager.ShowMainMenu();
                }
            }

            GUI.EndGroup();
            GUI.matrix = unscaledGUIMatrix;
            return;
        }

        // Start countdown
        if (CountdownTexture != null)
        {
            // During the countdown only the countdown image is drawn; the live HUD stays hidden
            // until the value leaves the range 0 to 3.
            int raceStart = TrackManager.GetRaceCountdown();
            // Values outside 0 to 3 fall through to the race-status check below.
            if (raceStart > -1 && raceStart < 4)
            {
                GUI.DrawTextureWithTexCoords(new Rect(584, 269, 512, 512), CountdownTexture, Countdown_TexRectArray[Mathf.Max(0, raceStart)]);
                // OnGUI runs many times per frame, so the sound named "Race Countdown " plus the
                // value plays only when the value changes.
                if (CurrentCountdown != raceStart)
                {
                    CurrentCountdown = raceStart;
                    if (GI_AudioManager.Instance)
                    {
                        GI_AudioManager.Instance.Play("Race Countdown " + raceStart, Vector3.zero, 1.0f, GI_AudioTrack.Scene);
                    }
                }
                
                // Return out while counting down
                return;
            }
        }

        // Wait for the race to start
        if (TrackManager.GetRaceStatus() != GI_RaceTrackManager_RaceStatus.Racing)
        {
            // Before racing starts, and after the countdown, nothing else is drawn, and messages
            // stay queued.
            return;
        }



        // Race lap
        int currentLap = driverInfo.GetLap();

        // Race's total laps
        int totalLaps = TrackManager.GetTotalLaps();

        // Make sure the laps are in bounds, so player doesn't visually go over the race lap count
        if (currentLap > totalLaps)
        {
            // After the final lap the lap counter can pass the total, so it is held at the total,
            // for example "LAP 3 / 3" rather than "LAP 4 / 3".
            currentLap = totalLaps;
        }

        // Fastest lap
        float fastTime = driverInfo.GetBestLapTime();
        // A best lap time of Infinity, meaning no lap has been set, is shown as a formatted zero.
        string fastTimeString = GI_StringUtility.FormatTime((fastTime == Mathf.Infinity ? 0 : fastTime));
                
        // Time for current lap
        string currentTimeString = GI_StringUtility.FormatTime(driverInfo.GetCurrentLapTime());

        // Position
        int currentPosition = driverInfo.GetPosition();
        // Greater than zero once the driver has a final placing; that drives the finish banner
        // below.
        int finishedPosition = driverInfo.GetFinalPosition();

        // Distance 
        string distanceString;
        string distanceStringMax;
        if (GameManager && GameManager.RaceType != GI_GameManager_RaceType.Qualify)
        {
            // Distances are multiplied by 0.0006213712 and printed to two decimals; for example,
            // 1609.344 becomes "1.00". This needs a game manager and a non-qualifying race;
            // otherwise both fields show "---".
            distanceString = string.Format("{0:0.00}", driverInfo.GetTotalDistance() * 0.0006213712f);
            distanceStringMax = string.Format("{0:0.00}", TrackManager.GetRaceLength() * 0.0006213712f);
        }
        else
        {
            distanceString = "---";
            distanceStringMax = "---";
        }
        
        // The escaped backslash gives text like "1.00 \ 3.00" on the speedometer.
        string distanceGauge = distanceString + " \\ " + distanceStringMax;
            
        // Racer's Total or First
        int totalRacers = TrackManager.Competitors.Count;


        //#####################################################################
        // Draw the stats from this point on since the race has started

        // #### GROUP START
        GUI.BeginGroup(Group1_ScreenRect);

        // Current Lap
        GUI.skin.customStyles[2].alignment = TextAnchor.UpperLeft;
        // The skin's styles are shared objects, so the alignment set here stays until changed.
        // Group2 sets styles 2 and 3 to right-aligned on every pass, which is why they are set
        // back to left here.
        GUI.skin.customStyles[3].alignment = TextAnchor.UpperLeft;
        // Each stat is drawn twice: first in the shadow style at the offset rect, then in the main
        // style on top.
        GUI.Label(CurrentLapShadow_ScreenRect, "LAP " + currentLap + " / " + totalLaps, GUI.skin.customStyles[3]);
        GUI.Label(CurrentLap_ScreenRect, "LAP " + currentLap + " / " + totalLaps, GUI.skin.customStyles[2]);

        // Main Header - race type best time
        GUI.Label(BestTimeShadow_ScreenRect, "Best Time : " + fastTimeString, GUI.skin.customStyles[1]);
        GUI.Label(BestTime_ScreenRect, "Best Time : " + fastTimeString, GUI.skin.customStyles[0]);

        // Current lap time
        GUI.Label(LapTimeShadow_ScreenRect, "Lap Time : " + currentTimeString, GUI.skin.customStyles[1]);
        GUI.Label(LapTime_ScreenRect, "Lap Time : " + currentTimeString, GUI.skin.customStyles[0]);

        GUI.EndGroup();
        // END GROUP ####


        // #### GROUP START
        GUI.BeginGroup(Group2_ScreenRect);


        // Current Position
        GUI.skin.customStyles[2].alignment = TextAnchor.UpperRight;
        GUI.skin.customStyles[3].alignment = TextAnchor.UpperRight;
        // The position shown is the live race position, out of every competitor registered with
        // the track manager.
        GUI.Label(PositionShadow_ScreenRect, "POS " + currentPosition + " / " + totalRacers, GUI.skin.customStyles[3]);
        GUI.Label(Position_ScreenRect, "POS " + currentPosition + " / " + totalRacers, GUI.skin.customStyles[2]);

        GUI.EndGroup();
        // END GROUP ####


        // Rear Mirror
        if (ShowMirror && MirrorQuality != GI_MirrorQuality.Disabled)
        {
            // Drawn under the scaled matrix in reference units.
            GUI.DrawTexture(RearViewMirror_ScreenRect, RearViewMirror);
        }

        // Finish
        if (finishedPosition > 0)
        {
            if (ChequeredFlag)
            {
                GUI.DrawTexture(ChequeredFlag_ScreenRect, ChequeredFlag);
            }
            // Places 1 and 2 get the congratulation text; every other place gets the "OUCH!" text.
            switch (finishedPosition)
            {
                case 1:
                case 2:
                    GUI.Label(FinishPosition_ScreenRect, "Congratulations" + "\n" + GI_StringUtility.FormatPosition(finishedPosition), GUI.skin.customStyles[12]);
                    break;

                default:
                    GUI.Label(FinishPosition_ScreenRect, "OUCH! You placed" + "\n" + GI_StringUtility.FormatPosition(finishedPosition), GUI.skin.customStyles[12]);
                    break;
            }
        }


        // Backdrop here
        GUI.Box(Group3_ScreenRect, "");

        // Group - Start of race?
        GUI.BeginGroup(Group3_ScreenRect);

        // Calc start of render
        int firstDriver2 = Mathf.Max(currentPosition - 2, 1);

        // Calc end of render
        int lastDriver2 = Mathf.Min(currentPosition + 2, totalRacers);

        // This is for when the players position is at the top / bottom of the league
        if (currentPosition - firstDriver2 < 2)
        {
            // Same five-row window logic as the finish screen. For example, at position 2 of 8,
            // first is 1 and last starts at 4; the gap above is 1, so last grows by 1 to 5.
            lastDriver2 += 2 - (currentPosition - firstDriver2);
        }
        else if (lastDriver2 - currentPosition < 2)
        {
            firstDriver2 -= 2 - (lastDriver2 - currentPosition);
        }
        
        // Render racers around actor
        int count2 = 0;
        // Rows here are 30 units apart inside Group3, so five rows fill about 150 of its 175
        // height.
        for (int i = firstDriver2; i <= lastDriver2; ++i)
        {
            // If removed due to leaving the race then quit
            GI_RaceTrackManager_CompetitorStatus competitorStatus = GI_RaceTrackManager_CompetitorStatus.Invalid;
            string competitorName = TrackManager.GetCompetitorNameByPosition(i, ref competitorStatus);

            // Get the driver info
            GI_RaceTrackManager_CompetitorInfo otherDriver = TrackManager.GetCompetitorInfo(i - 1);
            if (otherDriver == null)
            {
                continue;
            }

            // Main actors position
            if (i == currentPosition)
            {
                if (RaceType != GI_GameManager_RaceType.Qualify)
                {
                    // Racing
                    if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Racing)
                    {
                        GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), i.ToString(), GUI.skin.customStyles[9]);
                    }
                    // Retired
                    else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Retired)
                    {
                        GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), "-R-", GUI.skin.customStyles[9]);
                    }
                    // Finished
                    else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Finished)
                    {
                        GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), i.ToString(), GUI.skin.customStyles[11]);
                    }

                    GUI.Label(new Rect(60, count2 * 30 + 10, 280, 25), competitorName, GUI.skin.customStyles[5]);
                }
                else
                {
                    // Qualify doesn't show if they are retired, since they've posted the main playing lap time anyways
                    GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), i.ToString(), GUI.skin.customStyles[9]);

                    // In qualifying the player's row shows their own best lap time instead of a
                    // name.
                    GUI.Label(new Rect(60, count2 * 30 + 10, 280, 25), fastTimeString, GUI.skin.customStyles[5]);
                }
            }
            // Everyone else
            else
            {
                if (RaceType != GI_GameManager_RaceType.Qualify)
                {
                    // Racing
                    if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Racing)
                    {
                        GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), i.ToString(), GUI.skin.customStyles[9]);
                    }
                    // Retired
                    else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Retired)
                    {
                        GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), "-R-", GUI.skin.customStyles[9]);
                    }
                    // Finished
                    else if (competitorStatus == GI_RaceTrackManager_CompetitorStatus.Finished)
                    {
                        GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), i.ToString(), GUI.skin.customStyles[11]);
                    }

                    GUI.Label(new Rect(60, count2 * 30 + 10, 280, 25), competitorName, GUI.skin.customStyles[4]);
                }
                else
                {
                    // Other drivers in qualifying show their best lap time without the Infinity
                    // check applied to the player's time.
                    string followingTimeString = GI_StringUtility.FormatTime(otherDriver.GetBestLapTime());
                    GUI.Label(new Rect(10, count2 * 30 + 7, 40, 28), i.ToString(), GUI.skin.customStyles[9]);
                    GUI.Label(new Rect(60, count2 * 30 + 10, 280, 25), followingTimeString, GUI.skin.customStyles[4]);
                }
            }
            // Advanced only for drawn rows, as on the finish screen.
            ++count2;
        }
        GUI.EndGroup();







        // Message alerts to user
        if (CurrentMessage != null)
        {
            // EXPERIMENTAL: MESSAGES
            GUI.Label(new Rect(840 - MessageSize.x / 2, 234, MessageSize.x, MessageSize.y), new GUIContent(CurrentMessage.TheMessage), GUI.skin.customStyles[4]);
        }

        // Draw Sprites on the Gui
        if (TrackManager.Drawables != null)
        {
            // External drawables render here, under the scaled matrix and after the standings, so
            // they appear on top of them.
            for (int s = 0; s < TrackManager.Drawables.Count; ++s)
            {
                TrackManager.Drawables[s].DrawGUI();
            }
        }

        // The gauges below use real pixel positions worked out from Screen.width and
        // Screen.height, so the scale is removed first.
        GUI.matrix = unscaledGUIMatrix;

        // Gauges, drawn at the screen's own scale
        if (ShowGauges)
        {
            // For example, a 900-pixel-high screen uses the medium speedometer, and a 1050-pixel
            // one the high.
            if (Screen.height < 768)
            {
                DisplaySpeedo_LowRes(distanceGauge);
            }
            else if (Screen.height < 1050)
            {
                DisplaySpeedo_MedRes(distanceGauge);
            }
            else
            {
                DisplaySpeedo_HiRes(distanceGauge);
            }
        }

        //#####################################################################

        // Update the message depending on if it's the first time rendering it
	    if (CurrentMessage != null)
	    {
		    // On the first pass after a message is set, its text size is measured. Before this
		    // measurement, the label drawn earlier in the pass uses the size left over from
		    // before.
		    if (MessageTimer == 0)
		    {
			    MessageSize = GUI.skin.customStyles[4].CalcSize(new GUIContent(CurrentMessage.TheMessage));
		    }
		    else if (MessageTimer > CurrentMessage.TheDuration)
		    {
			    // Expires once the accumulated repaint time passes the message's duration; the
			    // next queued message is taken below in the same pass.
			    CurrentMessage = null;
		    }
	    }
	    // Counted only on repaint events, so the timer advances by one frame's delta time per
	    // frame, not once per GUI event.
	    if (Event.current.type == EventType.Repaint)
	    {
		    MessageTimer += Time.deltaTime;
	    }

	    // Do the next message if there is one that needs to render
	    if (CurrentMessage == null && Messages.Count > 0)
	    {
		    // MessageTimer is reset to 0 so the new message is measured on the next pass.
		    CurrentMessage = Messages.Dequeue();
		    MessageTimer = 0f;
	    }
    }

    /// <summary>
    /// Draws the smallest speedometer, health lights and distance text. The needle angle is 273
    /// degrees times the absolute MPH over 190; for example, 95 MPH gives 136.5 degrees.
    /// </summary>
    void DisplaySpeedo_LowRes(string distanceGauge)
    {

        // Pre-calcs
        Vector2 speedoSize = new Vector2(188, 171);
        // The dial's centre is a fixed pixel offset from the bottom-right corner, and the rect is
        // centred on it.
        Vector2 speedoPos = new Vector2(Screen.width - 116, Screen.height - 96);
        Rect speedoScreenRect = new Rect(speedoPos.x - speedoSize.x * 0.5f, speedoPos.y - speedoSize.y * 0.5f, speedoSize.x, speedoSize.y);
        // The needle turns around the horizontal centre of the dial, 93 pixels below its top.
        Vector2 rotationPivot = new Vector2(speedoScreenRect.xMin + speedoScreenRect.width * 0.5f, speedoScreenRect.yMin + 93);

        // Render Speedo Backdrop
        GUI.DrawTexture(speedoScreenRect, SpeedoLOW);

        // Group 1
        GUI.BeginGroup(speedoScreenRect, "");

        // Distance string
        GUI.Label(new Rect(54, 63, 78, 13), distanceGauge, GUI.skin.customStyles[7]);

        float steeringHealth;
        float engineHealth;
        float brakeHealth;
        // Each health value picks a colour: below 30 is red, below 75 amber, otherwise green. For
        // example, 50 is amber and 75 is green.
        TheCar.GetHealth(out steeringHealth, out engineHealth, out brakeHealth);

        // Default color var
        if (engineHealth < 30)
        {
            // These light rects are relative to the group started above, so they move with the
            // dial.
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_LOW, SpeedoGaugesLOW, EngineLight_TexRect_RED);
        }
        else if (engineHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_LOW, SpeedoGaugesLOW, EngineLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_LOW, SpeedoGaugesLOW, EngineLight_TexRect_GREEN);
        }

        if (brakeHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_LOW, SpeedoGaugesLOW, BrakingLight_TexRect_RED);
        }
        else if (brakeHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_LOW, SpeedoGaugesLOW, BrakingLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_LOW, SpeedoGaugesLOW, BrakingLight_TexRect_GREEN);
        }

        if (steeringHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_LOW, SpeedoGaugesLOW, SteeringLight_TexRect_RED);
        }
        else if (steeringHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_LOW, SpeedoGaugesLOW, SteeringLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_LOW, SpeedoGaugesLOW, SteeringLight_TexRect_GREEN);
        }
        
        // Group 1 end
        GUI.EndGroup();

        // Backup matrix
        Matrix4x4 backupMatrix = GUI.matrix;

        // Render needle at the speedo component
        GUIUtility.RotateAroundPivot(273.0f * (Mathf.Abs(Actor.GetCurrentMPH()) / 190.0f), rotationPivot);

        // Draw the actual texture
        GUI.DrawTexture(speedoScreenRect, SpeedoNeedleLOW);

        // Restore matrix after rendering the needle
        GUI.matrix = backupMatrix;
    }

    /// <summary>
    /// Same layout as the low-resolution version at a larger size, except the needle follows the
    /// smoothed Speed field instead of the raw speed.
    /// </summary>
    void DisplaySpeedo_MedRes(string distanceGauge)
    {
        // Pre-calcs
        Vector2 speedoSize = new Vector2(253, 230);
        Vector2 speedoPos = new Vector2(Screen.width - 155, Screen.height - 130);
        Rect speedoScreenRect = new Rect(speedoPos.x - speedoSize.x * 0.5f, speedoPos.y - speedoSize.y * 0.5f, speedoSize.x, speedoSize.y);
        Vector2 rotationPivot = new Vector2(speedoScreenRect.xMin + speedoScreenRect.width * 0.5f, speedoScreenRect.yMin + 125);

        // Render Speedo Backdrop
        GUI.DrawTexture(speedoScreenRect, SpeedoMED);

        // Group 1
        GUI.BeginGroup(speedoScreenRect, "");

        // Distance string
        GUI.Label(new Rect(87, 89, 78, 13), distanceGauge, GUI.skin.customStyles[6]);

        float steeringHealth;
        float engineHealth;
        float brakeHealth;
        TheCar.GetHealth(out steeringHealth, out engineHealth, out brakeHealth);

        // Default color var
        if (engineHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_MED, SpeedoGaugesMED, EngineLight_TexRect_RED);
        }
        else if (engineHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_MED, SpeedoGaugesMED, EngineLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_MED, SpeedoGaugesMED, EngineLight_TexRect_GREEN);
        }

        if (brakeHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_MED, SpeedoGaugesMED, BrakingLight_TexRect_RED);
        }
        else if (brakeHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_MED, SpeedoGaugesMED, BrakingLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_MED, SpeedoGaugesMED, BrakingLight_TexRect_GREEN);
        }

        if (steeringHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_MED, SpeedoGaugesMED, SteeringLight_TexRect_RED);
        }
        else if (steeringHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_MED, SpeedoGaugesMED, SteeringLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_MED, SpeedoGaugesMED, SteeringLight_TexRect_GREEN);
        }
        
        // Group 1 end
        GUI.EndGroup();

        // Render needle at the speedo component
        Speed = Mathf.Lerp(Speed, Mathf.Abs(Actor.GetCurrentMPH()), 0.01f);
        // Speed moves 1% of the way toward the absolute MPH on each call. Since OnGUI runs once
        // per GUI event, the easing rate depends on how many events each frame has.
        // RotateAroundPivot changes GUI.matrix, so the matrix is saved here and restored after the
        // needle is drawn.
        Matrix4x4 backupMatrix = GUI.matrix;
        // For example, a smoothed Speed of 190 turns the needle the full 273 degrees.
        GUIUtility.RotateAroundPivot(273.0f * (Speed / 190.0f), rotationPivot);

        // Draw the actual texture
        GUI.DrawTexture(speedoScreenRect, SpeedoNeedleMED);

        // Restore matrix after rendering the needle
        GUI.matrix = backupMatrix;
    }

    /// <summary>
    /// Largest speedometer, used when the screen is at least 1050 pixels high. Like the
    /// low-resolution version, its needle follows the raw absolute MPH.
    /// </summary>
    void DisplaySpeedo_HiRes(string distanceGauge)
    {
        
        // Pre-calcs
        Vector2 speedoSize = new Vector2(289, 263);
        // The dial centre is 170 pixels from the right edge and 145 from the bottom; the needle
        // pivot is 142 pixels below the dial's top.
        Vector2 speedoPos = new Vector2(Screen.width - 170, Screen.height - 145);
        Rect speedoScreenRect = new Rect(speedoPos.x - speedoSize.x * 0.5f, speedoPos.y - speedoSize.y * 0.5f, speedoSize.x, speedoSize.y);
        Vector2 rotationPivot = new Vector2(speedoScreenRect.xMin + speedoScreenRect.width * 0.5f, speedoScreenRect.yMin + 142);

        // Render Speedo Backdrop
        GUI.DrawTexture(speedoScreenRect, SpeedoHIGH);

        // Group 1
        GUI.BeginGroup(speedoScreenRect, "");

        // Distance string
        GUI.Label(new Rect(106, 102, 78, 13), distanceGauge, GUI.skin.customStyles[8]);

        float steeringHealth;
        float engineHealth;
        float brakeHealth;
        // Health is read fresh on each call, with the same 30 and 75 thresholds as the other
        // tiers.
        TheCar.GetHealth(out steeringHealth, out engineHealth, out brakeHealth);

        // Default color var
        if (engineHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_HIGH, SpeedoGaugesHIGH, EngineLight_TexRect_RED);
        }
        else if (engineHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_HIGH, SpeedoGaugesHIGH, EngineLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(EngineLight_ScreenRect_HIGH, SpeedoGaugesHIGH, EngineLight_TexRect_GREEN);
        }

        if (brakeHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_HIGH, SpeedoGaugesHIGH, BrakingLight_TexRect_RED);
        }
        else if (brakeHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_HIGH, SpeedoGaugesHIGH, BrakingLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(BrakingLight_ScreenRect_HIGH, SpeedoGaugesHIGH, BrakingLight_TexRect_GREEN);
        }

        if (steeringHealth < 30)
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_HIGH, SpeedoGaugesHIGH, SteeringLight_TexRect_RED);
        }
        else if (steeringHealth < 75)
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_HIGH, SpeedoGaugesHIGH, SteeringLight_TexRect_AMBER);
        }
        else
        {
            GUI.DrawTextureWithTexCoords(SteeringLight_ScreenRect_HIGH, SpeedoGaugesHIGH, SteeringLight_TexRect_GREEN);
        }
        
        // Group 1 end
        GUI.EndGroup();

        // Backup matrix
        Matrix4x4 backupMatrix = GUI.matrix;

        // Render needle at the speedo component
        GUIUtility.RotateAroundPivot(273.0f * (Mathf.Abs(Actor.GetCurrentMPH()) / 190.0f), rotationPivot);

        // Draw the actual texture
        GUI.DrawTexture(speedoScreenRect, SpeedoNeedleHIGH);

        // Restore matrix after rendering the needle
        GUI.matrix = backupMatrix;
    }
}
