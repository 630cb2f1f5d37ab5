/*
 * Draws a results or qualifying screen with Unity's immediate-mode GUI on a 1920x1280 design
 * canvas that is scaled to the screen. Awake sorts the game manager's competitor list to suit the
 * starting DisplayMode. Each OnGUI pass builds the scaling matrix, then hands off to one of three
 * drawing routines chosen by DisplayMode. The toggle buttons re-sort the list and switch
 * DisplayMode, so the rows and the header stay in step. Continue sets LoadingScene; later passes
 * then show a loading box and ask the game manager to move on to the trophy room, the next stage,
 * the tournament win or the standings.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GI_ResultsGUIManager : MonoBehaviour {
	/// <summary>
	/// Chooses which sort Awake applies and which routine OnGUI draws. The table toggle buttons
	/// change it at runtime.
	/// </summary>
	public GI_GUIResultsDisplayMode DisplayMode;

	/// <summary>
	/// Offset keeps the 1920x1280 proportions and shifts the canvas down when the screen is taller
	/// than that. Any other value stretches the canvas to the full screen height.
	/// </summary>
	public GI_GUIResultsFitMode FitMode;
	
	public GUISkin MySkin;

	public Texture2D BackgroundTexture;

	public Texture2D HeaderGraphic;
	
	/// <summary>
	/// Design-space width of the track image. Its height comes from the texture's aspect ratio.
	/// </summary>
	public float TrackImageWidth = 1150.0f;
	
	public Vector2 TrackImagePos = new Vector2(770,25);

	private Texture2D TrackImage;
	
	private GI_GameManager GameManager;
	
	private GI_RaceCameraManager CameraManager;
	
	/// <summary>
	/// Once set, the results routines stop drawing tables and show the loading box on every later
	/// pass. Only Awake clears it.
	/// </summary>
	private bool LoadingScene = false;

	/// <summary>
	/// Set and checked only by ShowTournamentResults.
	/// </summary>
	private string LastButtonPressed = String.Empty;
	
	/// <summary>
	/// Vertical offset of the canvas in screen pixels, recomputed each OnGUI pass. It can be
	/// negative, and it is clamped to zero before being used as a translation.
	/// </summary>
	private float Offset;

	/// <summary>
	/// Horizontal and vertical design-to-screen scale factors from OnGUI. ShowQualifyingResults
	/// reuses them to turn design coordinates into the camera viewport rect.
	/// </summary>
	private float rx;

	private float ry;
	
	/// <summary>
	/// The rect last passed to the camera manager, used to decide whether to send a new one.
	/// </summary>
	private Rect OldViewportRect = new Rect(0, 0, 0, 0);
	
	/// <summary>
	/// Seconds since Awake, accumulated in Update. While it is below LoaderMessageDuration, the
	/// qualifying screen shows the preview loading box.
	/// </summary>
	private float LoaderTimer;
	
	public float LoaderMessageDuration = 2.0f;
	
	/// <summary>
	/// These three are fetched lazily by ShowQualifyingResults the first time they are null, then
	/// reused on later passes.
	/// </summary>
	private GI_Track TrackInfo;
	
	private GI_Race RaceInfo;
	
	private GI_Tournament TournamentInfo;

	/// <summary>
	/// Scroll offset of the track description. Immediate-mode GUI keeps no state, so the value must
	/// persist between passes.
	/// </summary>
	private Vector2 InfoScrollPos = Vector2.zero;

	/// <summary>
	/// Set during OnGUI and never cleared here. It decides which game manager transition runs after
	/// Continue.
	/// </summary>
	private bool ShowCutSceneOnExit;
	
	/// <summary>
	/// Cleared when the player already has a finite qualifying time. That hides the qualifying
	/// button and moves the race button to the middle slot.
	/// </summary>
	private bool AllowQualify = true;
	
	/// <summary>
	/// Caches the game manager singleton and resets per-screen state. It then sorts the competitor
	/// list so the first draw lists rows in the order DisplayMode expects.
	/// </summary>
	private void Awake() {
		GameManager = GI_GameManager.Instance;
		LoadingScene = false;
		LoaderTimer = 0.0f;
		TrackInfo = null;
		RaceInfo = null;
		TournamentInfo = null;
		InfoScrollPos = Vector2.zero;

		if (GameManager != null) {
			// Positive infinity is the no-time value; the qualifying table also prints dashes for
			// it.
			if (GameManager.GetPlayerQualifyingTime() != float.PositiveInfinity) {
				AllowQualify = false;
			}
			switch (DisplayMode) {
				case GI_GUIResultsDisplayMode.RaceStandings: {
						
						GameManager.SortCompetitorsByRacePosition();
					}
					break;
				
				case GI_GUIResultsDisplayMode.TournamentStandings: {
						
						GameManager.SortCompetitorsByTournamentPosition();
						
					}
					break;
					
				case GI_GUIResultsDisplayMode.SeasonStandings: {
						
						GameManager.SortCompetitorsBySeasonPosition();
						
					}
					break;
					
				case GI_GUIResultsDisplayMode.QualifyingTimes: {
						
						GameManager.SortCompetitorsByQualifyingTimes();
						
					}
					break;
					
				case GI_GUIResultsDisplayMode.LapTimes: {
						
						GameManager.SortCompetitorsByRaceLapTimes();
						
					}
					break;
			}
		}
	}

	private void Update() {
		
		// Frame-rate independent elapsed time for the preview loading message.
		LoaderTimer += Time.deltaTime;
	}
	
	private void OnGUI() {
		
		// The cursor is forced visible on every GUI event.
		Cursor.visible = true;
		
		GUI.skin = MySkin;

		float GUIBoundsHeight;
		
		if (FitMode == GI_GUIResultsFitMode.Offset) {
			// Height the 1920x1280 canvas would take at the current screen width. At 1920x1440 it
			// is 1280, so Offset is (1440-1280)/2 = 80. At 1920x1080 it is also 1280, so Offset is
			// -100.
			GUIBoundsHeight = 1280 * (Screen.width / 1920.0f);
			
			Offset = (Screen.height - GUIBoundsHeight) / 2.0f;
		} else {
			GUIBoundsHeight = Screen.height;
			
			Offset = 0.0f;
		}
		
		// The background is drawn before the scaling matrix is set, so its rect is in raw screen
		// pixels. With a negative Offset it starts above the top edge and is cropped.
		if (BackgroundTexture) {
			Rect BGRect = new Rect(0, Offset, Screen.width, GUIBoundsHeight);

			GUI.DrawTexture(BGRect, BackgroundTexture);
		}
		
		rx = Screen.width / 1920.0f;
		
		// A negative offset falls back to screen-height scaling. At 1920x1080, ry = 1080/1280 =
		// 0.84375 and the translation is 0.
		if (FitMode == GI_GUIResultsFitMode.Offset && Offset >= 0) {
			ry = GUIBoundsHeight / 1280.0f;
		} else {
			ry = Screen.height / 1280.0f;
		}
		
		// Saved here and restored at the end so other GUI code drawn after this script is not
		// scaled.
		Matrix4x4 oldMatrix = GUI.matrix;

		// From here on, every GUI rect is in design units: translated by the clamped offset, then
		// scaled by rx and ry.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, Mathf.Max(Offset, 0.0f), 0), Quaternion.identity, new Vector3(rx, ry, 1));
		
		switch (DisplayMode) {
			
			case GI_GUIResultsDisplayMode.RaceStandings: {
					
					if (GameManager != null) {
						
						// A seasonal placement of 1 to 3 flags the cut scene for exit. The check
						// repeats on every GUI event.
						int Place = GameManager.GetCurrentSeasonalPlacement(GameManager.GetCurrentTournament());
						
						if (Place > 0 && Place < 4) {
							
							ShowCutSceneOnExit = true;
						}
					}
					ShowRaceResults();
				}
				break;
				
			case GI_GUIResultsDisplayMode.LapTimes: {
					
					if (GameManager != null) {
						
						int Place = GameManager.GetCurrentSeasonalPlacement(GameManager.GetCurrentTournament());
						
						if (Place > 0 && Place < 4) {
							
							ShowCutSceneOnExit = true;
						}
					}
					ShowRaceResults();
				}
				break;
				
			case GI_GUIResultsDisplayMode.TournamentStandings: {
					
					if (GameManager != null) {
						
						// The flag is set once the number of seasonal placements equals the
						// tournament count.
						if (GameManager.GetCurrentSeasonalPlacementsCount() == GameManager.GetTournamentCount()) {
							
							ShowCutSceneOnExit = true;
						}
					}
					ShowTournamentResults();
					
				}
				break;
				
			case GI_GUIResultsDisplayMode.SeasonStandings: {
					
					if (GameManager != null) {
						
						if (GameManager.GetCurrentSeasonalPlacementsCount() == GameManager.GetTournamentCount()) {
							
							ShowCutSceneOnExit = true;
						}
					}
					ShowTournamentResults();
					
				}
				break;
				
			case GI_GUIResultsDisplayMode.QualifyingTimes: {
					
					ShowQualifyingResults();
					
				}
				break;
				
		}
		
		GUI.matrix = oldMatrix;
	}

	/// <summary>
	/// Draws the pre-race screen: the track preview viewport, headers, track summary, scrollable
	/// description and qualifying table, plus the session buttons.
	/// </summary>
	private void ShowQualifyingResults() {
		
		if (!LoadingScene) {
			
			if (GameManager != null) {
				
				if (TrackInfo == null) {
					TrackInfo = GameManager.GetCurrentTrackInfo();
					// TrackImage is only assigned when TrackInfo is fetched, so it stays tied to
					// the first track read.
					TrackImage = TrackInfo.Image;
				}
				
				if (RaceInfo == null) {
					RaceInfo = GameManager.GetCurrentRaceInfo();
				}
				
				if (TournamentInfo == null) {
					
					TournamentInfo = GameManager.GetCurrentTournamentInfo();
				}
			}
			
			// The camera manager is looked up again on every pass.
			CameraManager = GI_RaceCameraManager.Instance;
			
			if (CameraManager != null) {
				
				// The camera viewport lies outside GUI.matrix, so its rect is scaled by rx and ry
				// by hand and has no offset translation.
				if (OldViewportRect.x != (850*rx) || OldViewportRect.y != (250*ry) || OldViewportRect.width != (600*rx) || OldViewportRect.height != (550*ry)) {
					
					Rect r = new Rect((840*rx), (250*ry), (600*rx), (550*ry));
					
					CameraManager.SetViewportRect(r);
					
					OldViewportRect = r;
				}
			}
			
			// Shown while no camera manager exists or for the first LoaderMessageDuration seconds.
			if (CameraManager == null || LoaderTimer < LoaderMessageDuration) {
				
				GUI.Box(new Rect(850, 650, 570, 100), "Loading Track Preview", "Box Overlay");
			}
			
			GUI.Box(new Rect(0, 0, 1920, 214), String.Empty, "Info Text Box");
			
			if (TrackImage != null) {
				
				// Keeps the aspect ratio. A 2048x512 texture at width 1150 gives a height of
				// 1150*0.25 = 287.5.
				float finalH = TrackImageWidth*(((float)TrackImage.height)/((float)TrackImage.width));
				
				GUI.DrawTexture(new Rect(TrackImagePos.x, TrackImagePos.y, TrackImageWidth, finalH), TrackImage);
			}
			
			if (TournamentInfo != null) {
				
				// The shadow is drawn first, shifted 6 units, so the header draws over it.
				GUI.Label(new Rect(66, 16, 1806, 106), TournamentInfo.Name, "Page Header Shadow");
				
				GUI.Label(new Rect(60, 10, 1800, 100), TournamentInfo.Name, "Page Header");
			}
			
			if (GameManager != null && TrackInfo != null) {
				
				GUI.Label(new Rect(66, 116, 1806, 126), "Stage " + (GameManager.GetCurrentStage()+1) + "/" + GameManager.GetCurrentStageCount() + " : " + TrackInfo.DisplayName, "Page Header Shadow");
				
				GUI.Label(new Rect(60, 110, 1800, 120), "Stage " + (GameManager.GetCurrentStage()+1) + "/" + GameManager.GetCurrentStageCount() + " : " + TrackInfo.DisplayName, "Page Header");
			}
			
			GUI.Label(new Rect(1500, 500, 300, 50), "Track Summary", "Handwriting Header");
			
			if (GameManager != null && RaceInfo != null && TrackInfo != null) {
				
				// A two-column SelectionGrid serves as a label/value table; its return value is
				// ignored. Race length is lap length times laps, so 2.5 miles over 10 laps shows
				// "25 Miles".
				GUI.SelectionGrid(new Rect(1500, 570, 300, 330), 0, new String[] { "Track", TrackInfo.DisplayName, "Location", TrackInfo.Location,
					"Race Length", (TrackInfo.Length*RaceInfo.Laps) + " Miles", "Lap Length", TrackInfo.Length + " Miles",
					"Laps", RaceInfo.Laps.ToString(), "TOD", RaceInfo.TimeOfDay.ToString(),
					"Weather", RaceInfo.Weather.ToString(), "Visibility", RaceInfo.Visibility.ToString() }, 2, "Handwriting");
				
			}
			
			if (TrackInfo != null) {
				
				GUI.Box(new Rect(840, 960, 1000, 80), "About " + TrackInfo.DisplayName, "Box Overlay");
				
				GUI.Box(new Rect(840, 1035, 1020, 240), String.Empty);
				
				float ScrollWidth = 1000;
				
				// The height is measured at the scroll width minus 20 to leave room for the
				// vertical scrollbar. The view rect gets 15 extra units so the last line is not
				// flush with the edge.
				float FormatedHeight = GUI.skin.GetStyle("Info Text").CalcHeight(new GUIContent(TrackInfo.Description), (ScrollWidth-20));
				
				// The view rect shares the scroll area's origin, so the description box at
				// 850,1045 sits at the top-left of the scrolled content.
				InfoScrollPos = GUI.BeginScrollView(new Rect(850, 1045, ScrollWidth, 225), InfoScrollPos, new Rect(850, 1045, (ScrollWidth-20), FormatedHeight+15));
				
				if (TrackInfo != null) {
					
					GUI.Box(new Rect(850, 1045, (ScrollWidth-20), FormatedHeight), TrackInfo.Description, "Info Text");
				}
				
				GUI.EndScrollView();
				
			}
			
			float currY = 250;
			
			GUI.Box(new Rect(60, currY, 740f, 80), "Qualifying Times", "Table Header");
			
			currY += 80;
			
			GUI.Box(new Rect(60, currY, 740, 710), String.Empty);
			
			
			// Inside the group, rects are relative to its top-left corner.
			GUI.BeginGroup(new Rect(60, currY, 740, 710));

			
			GUI.SelectionGrid(new Rect(0, 0, 740, 30), 0, new String[] { "Fastest", "Driver's Name", "Lap Time" }, 3, "Table Column Heads");
			
			if(GameManager!=null)
            {
                // i is the 1-based rank and row i sits at y = 20+40i, so the first row is at 60
                // below the 30-unit header. In the 710-unit group, rows up to 16 fit (660 to 690);
                // row 17 (700 to 730) is clipped.
                for(int i=1;i<GameManager.RaceCompetitors.Count+1;i++)
                {
                    GI_RaceCompetitor _rc = GameManager.RaceCompetitors[i-1];
                    // The rank comes from list order, which relies on the qualifying-time sort
                    // done in Awake.
                    string _pos = GI_StringUtility.FormatPosition(i);
                    string _time;
                    if (_rc.QualifyingTime == Mathf.Infinity)
                        _time = "- - : - - : - -";
                    else
                        _time = GI_StringUtility.FormatTime(_rc.QualifyingTime);

                    string mStyle = "Table Row";
                    // The player's row uses the highlighted style.
                    if(_rc.IsPlayer)
                        mStyle = "Selected Table Row";

                    GUI.SelectionGrid(new Rect(0, 20+i*40, 740, 30), 0, new String[] { _pos, _rc.Name, _time }, 3, mStyle);
                }
            }
            
            GUI.EndGroup();
		}
		
		// Qualifying runs with PlayStartSequence off and the race with it on. When qualifying is
		// not allowed, a single race button sits at 1120, between the two slots.
		if (AllowQualify) {
			if (GUI.Button(new Rect(250, 1070, 320, 80), "Enter Qualifying Session")) {
				if (GameManager != null) {
					GameManager.RenderRaceGUI = true;
				
                    
                    GameManager.PlayStartSequence = false;

					GameManager.StartRace(GI_GameManager_RaceType.Qualify);
				}
                
            }
            
			if (GUI.Button(new Rect(250, 1170, 320, 80), "Enter Race Session")) {
				if (GameManager != null) {
                GameManager.RenderRaceGUI = true;

                GameManager.PlayStartSequence = true;
                GameManager.StartRace(GI_GameManager_RaceType.Race);
            }
            }
			
		} else if (GUI.Button(new Rect(250, 1120, 320, 80), "Enter Race Session")) {

            if (GameManager != null) {

                GameManager.RenderRaceGUI = true;
                GameManager.PlayStartSequence = true;
                GameManager.StartRace(GI_GameManager_RaceType.Race);
            }
		}
	}
	
	/// <summary>
	/// Draws the tournament or season points table, chosen by DisplayMode. After Continue it draws
	/// the loading box and requests the next scene.
	/// </summary>
	private void ShowTournamentResults() {

		float H = 80;
		
		float currY = 40;
		
		if (HeaderGraphic) {
			
			// H falls back to 80 without a header graphic; otherwise it is the graphic's height at
			// width 950.
			H = 950*(((float)HeaderGraphic.height)/((float)HeaderGraphic.width));
			
			GUI.DrawTexture(new Rect(0, currY, 950, H), HeaderGraphic);
		}
		
		if (!LoadingScene) {
			
			currY += H + 10;
			
			if (DisplayMode == GI_GUIResultsDisplayMode.TournamentStandings) {
				
				// On the last stage, the header says Final instead of Current.
				if (GameManager != null && GameManager.GetCurrentStage() == GameManager.GetCurrentStageCount() - 1) {
					
					GUI.Box(new Rect(60, currY, 840, 80), "Final Tournament Standings", "Table Header");
					
				} else {
					
					GUI.Box(new Rect(60, currY, 840, 80), "Current Tournament Standings", "Table Header");
				}
				
				currY += 80;
				
				GUI.Box(new Rect(60, currY, 840, 710), String.Empty);
				
				GUI.BeginGroup(new Rect(60, currY, 840, 710));
				
				GUI.SelectionGrid(new Rect(0, 0, 840, 30), 0, new String[] { "Position", "Driver's Name", "Points" }, 3, "Table Column Heads");
				
				if(GameManager != null)
	            {
	                for(int i=1;i<GameManager.RaceCompetitors.Count+1;i++)
	                {
	                    GI_RaceCompetitor _rc = GameManager.RaceCompetitors[i-1];
	                    string _pos = GI_StringUtility.FormatPosition(i);
	                    string mStyle = "Table Row";
	                    
	                    if(_rc.IsPlayer)
	                        mStyle = "Selected Table Row";

	                    GUI.SelectionGrid(new Rect(0, 20+i*40, 840, 30), 0, new String[] { _pos, _rc.Name, _rc.TournamentPoints.ToString() }, 3, mStyle);
						
	                }
	            }
	            
	            GUI.EndGroup();
				
				// 730 covers the 710-unit table plus a 20-unit gap.
				currY += 730;
				
				GUI.Box(new Rect(60, currY, 200, 40), "Tournament Info", "Tab");
				currY += 40;
				
				if (GameManager != null) {
	                
		            // The shadow copy is offset by 4 units and drawn under the main pane.
		            GUI.SelectionGrid(new Rect(60+4, currY+4, 840, 140), 0, new string[] { "Tournament :", GameManager.GetCurrentTournamentName(), "Races Completed :", (GameManager.GetCurrentStage() + 1) + " / " + GameManager.GetCurrentStageCount(), "Tournament No :", (GameManager.GetCurrentTournament() + 1) + " / " + GameManager.GetTournamentCount()}, 2, "Info Pane Shadow");
					
	                GUI.SelectionGrid(new Rect(60, currY, 840, 140), 0, new string[] { "Tournament :", GameManager.GetCurrentTournamentName(), "Races Completed :", (GameManager.GetCurrentStage() + 1) + " / " + GameManager.GetCurrentStageCount(), "Tournament No :", (GameManager.GetCurrentTournament() + 1) + " / " + GameManager.GetTournamentCount()}, 2, "Info Pane");
				}
				
			} else {
				
				// Final only when both the last tournament and its last stage are current.
				if (GameManager != null && GameManager.GetCurrentTournament() == GameManager.GetTournamentCount() - 1 && GameManager.GetCurrentStage() == GameManager.GetCurrentStageCount() - 1) {
					
					GUI.Box(new Rect(60, currY, 840, 80), "Final Season Standings", "Table Header");
					
				} else {
					
					GUI.Box(new Rect(60, currY, 840, 80), "Current Season Standings", "Table Header");
				}
				
				currY += 80;
				
				GUI.Box(new Rect(60, currY, 840, 710), String.Empty);
				
				GUI.BeginGroup(new Rect(60, currY, 840, 710));
				
				GUI.SelectionGrid(new Rect(0, 0, 840, 30), 0, new String[] { "Position", "Driver's Name", "Points" }, 3, "Table Column Heads");
				
				if(GameManager != null)
	            {
	                for(int i=1;i<GameManager.RaceCompetitors.Count+1;i++)
	                {
	                    GI_RaceCompetitor _rc = GameManager.RaceCompetitors[i-1];
	                    string _pos = GI_StringUtility.FormatPosition(i);
	                    string mStyle = "Table Row";
	                    
	                    if(_rc.IsPlayer)
	                        mStyle = "Selected Table Row";

	                    GUI.SelectionGrid(new Rect(0, 20+i*40, 840, 30), 0, new String[] { _pos, _rc.Name, _rc.SeasonPoints.ToString() }, 3, mStyle);
						
	                }
	            }
	            
	            GUI.EndGroup();
				
				currY += 730;
				
				GUI.Box(new Rect(60, currY, 200, 40), "Season Info", "Tab");
				currY += 40;
				
				if (GameManager != null) {
					
					GUI.SelectionGrid(new Rect(60, currY, 840, 140), 0, new String[] { "Tournaments in Season :", GameManager.GetTournamentCount().ToString(), "Current Tournament :", (GameManager.GetCurrentTournament()+1) + " / " + GameManager.GetTournamentCount(), "Tournament Stage :", (GameManager.GetCurrentStage()+1) + " / " + GameManager.GetCurrentStageCount() }, 2, "Info Pane");
					
				}
				
			}
			
			// The click only sets flags. The scene change happens in later passes through the
			// loading branch below.
			if (GUI.Button(new Rect(1630, currY+30, 250, 100), "Continue")) {
			
				LoadingScene = true;
				
				LastButtonPressed = "Continue";
			}
			
			if (DisplayMode == GI_GUIResultsDisplayMode.TournamentStandings) {
				
				// The list is re-sorted before the mode switches, so the next pass draws rows in
				// the new order.
				if (GUI.Button(new Rect(950, currY+30, 250, 100), "Season Table")) {
					
					if (GameManager != null) {
						GameManager.SortCompetitorsBySeasonPosition();
					}
										
					DisplayMode = GI_GUIResultsDisplayMode.SeasonStandings;
				}
				
			} else {
				
				if (GUI.Button(new Rect(950, currY+30, 250, 100), "Tournament Table")) {
					
					if (GameManager != null) {
						GameManager.SortCompetitorsByTournamentPosition();
					}
										
					DisplayMode = GI_GUIResultsDisplayMode.TournamentStandings;
				}
			}
			
		} else {
			
			GUI.Box(new Rect(766, 596, 400, 140), "Loading....", "Waiting Shadow");
			
			GUI.Box(new Rect(760, 590, 400, 140), "Loading....", "Waiting");
			
			// Limits the transition calls to repaint events rather than every layout and input
			// event. They can still recur on each repaint while LoadingScene stays true.
			if (GameManager != null && (LastButtonPressed == "Continue") && Event.current.type == EventType.Repaint) {
				
				bool bShowNext = false;
				
				// The next stage is requested only when the current stage is the last in its
				// tournament.
				if (GameManager.GetCurrentStage() == GameManager.GetCurrentStageCount() - 1) {
					
					bShowNext = true;
				}
				
				// The profile is reloaded before either transition.
				GameManager.LoadCurrentPlayerProfile();
				
				// The trophy room takes precedence over the next-stage transition.
				if (ShowCutSceneOnExit) {
					GameManager.ShowTrophyRoom();
				} else if (bShowNext) {
	                GameManager.ShowNextStage();
				}
			}
			
		}
	}
	
	/// <summary>
	/// Draws the race standings or the fastest lap table, chosen by DisplayMode, with the same
	/// layout, toggles and Continue flow as the tournament table.
	/// </summary>
	private void ShowRaceResults() {
		
		float H = 80;
		
		float currY = 40;
		
		if (HeaderGraphic) {
			
			H = 950*(((float)HeaderGraphic.height)/((float)HeaderGraphic.width));
			
			GUI.DrawTexture(new Rect(0, currY, 950, H), HeaderGraphic);
		}
		
		if (!LoadingScene) {
		
			currY += H + 10;
			
			
			if (DisplayMode == GI_GUIResultsDisplayMode.RaceStandings) {
				
				GUI.Box(new Rect(60, currY, 840, 80), "Final Race Standings", "Table Header");
				
				currY += 80;
				
				GUI.Box(new Rect(60, currY, 840, 710), String.Empty);
				
				GUI.BeginGroup(new Rect(60, currY, 840, 710));
				
				GUI.SelectionGrid(new Rect(0, 0, 840, 30), 0, new String[] { "Position", "Driver's Name", "Points", "Bonus Points" }, 4, "Table Column Heads");
				
				if(GameManager != null)
	            {
	                for(int i=1;i<GameManager.RaceCompetitors.Count+1;i++)
	                {
	                    GI_RaceCompetitor _rc = GameManager.RaceCompetitors[i-1];
	                    string _pos;
	                    // Retired competitors show -R- in place of a position. They keep their
	                    // place in the list order.
	                    if (_rc.Retired) {
	                        
	                        _pos = "-R-";
	                        
	                    } else {
	                        // Unlike the other tables, this one uses the competitor's stored final
	                        // position, not its list index.
	                        _pos = GI_StringUtility.FormatPosition(_rc.FinalPosition);
	                    }

	                    string mStyle = "Table Row";
	                    
	                    if(_rc.IsPlayer)
	                        mStyle = "Selected Table Row";
	                    GUI.SelectionGrid(new Rect(0, 20+i*40, 840, 30), 0, new String[] { _pos, _rc.Name, _rc.RacePoints.ToString(), _rc.RaceBonusPoints.ToString() }, 4, mStyle);
						
	                }
	            }
	            
	            GUI.EndGroup();
				
			} else {
				
				GUI.Box(new Rect(60, currY, 840, 80), "Fastest Lap Times", "Table Header");
				
				currY += 80;
				
				GUI.Box(new Rect(60, currY, 840, 710), String.Empty);
				
				GUI.BeginGroup(new Rect(60, currY, 840, 710));
				
				GUI.SelectionGrid(new Rect(0, 0, 840, 30), 0, new String[] { "Fastest", "Driver's Name", "Lap Time" }, 3, "Table Column Heads");
				
				if(GameManager != null)
	            {
	                for(int i=1;i<GameManager.RaceCompetitors.Count+1;i++)
	                {
	                    GI_RaceCompetitor _rc = GameManager.RaceCompetitors[i-1];
	                    // The rank is the list index, which relies on the lap-time sort.
	                    string _pos = GI_StringUtility.FormatPosition(i);
	                    string _time;
	                    if (_rc.FastestLap == Mathf.Infinity)
	                        _time = "- - : - - : - -";
	                    else
	                        _time = GI_StringUtility.FormatTime(_rc.FastestLap);

	                    string mStyle = "Table Row";
	                    
	                    if(_rc.IsPlayer)
	                        mStyle = "Selected Table Row";

	                    GUI.SelectionGrid(new Rect(0, 20+i*40, 840, 30), 0, new String[] { _pos, _rc.Name, _time }, 3, mStyle);
						
	                }
	            }
	            
	            GUI.EndGroup();
			}
			
			currY += 730;
			
			GUI.Box(new Rect(60, currY, 200, 40), "Race Info", "Tab");
			currY += 40;
			
			if (GameManager != null) {
                
                GI_Track tr = GameManager.GetCurrentTrackInfo();
				
	            GUI.SelectionGrid(new Rect(60+4, currY+4, 840, 140), 0, new string[] { "Tournament :", GameManager.GetCurrentTournamentName(), "Stage :", (GameManager.GetCurrentStage() + 1) + " / " + GameManager.GetCurrentStageCount(), "Track :", tr.DisplayName, "Location :", tr.Location}, 2, "Info Pane Shadow");
				
                GUI.SelectionGrid(new Rect(60, currY, 840, 140), 0, new string[] { "Tournament :", GameManager.GetCurrentTournamentName(), "Stage :", (GameManager.GetCurrentStage() + 1) + " / " + GameManager.GetCurrentStageCount(), "Track :", tr.DisplayName, "Location :", tr.Location}, 2, "Info Pane");
			}
			
			// Unlike the tournament screen, no LastButtonPressed is recorded here.
			if (GUI.Button(new Rect(1630, currY+30, 250, 100), "Continue")) {
			
				LoadingScene = true;
			}
			
			if (DisplayMode == GI_GUIResultsDisplayMode.RaceStandings) {
				
				if (GUI.Button(new Rect(950, currY+30, 250, 100), "Lap Times")) {
					
					if (GameManager != null) {
						GameManager.SortCompetitorsByRaceLapTimes();
					}
										
					DisplayMode = GI_GUIResultsDisplayMode.LapTimes;
				}
				
			} else {
				
				if (GUI.Button(new Rect(950, currY+30, 250, 100), "Positions")) {
					
					if (GameManager != null) {
						GameManager.SortCompetitorsByRacePosition();
					}
					
					DisplayMode = GI_GUIResultsDisplayMode.RaceStandings;
				}
			}
			
		} else {
			
			GUI.Box(new Rect(766, 596, 400, 140), "Loading....", "Waiting Shadow");
			
			GUI.Box(new Rect(760, 590, 400, 140), "Loading....", "Waiting");
			
			// No repaint filter applies here, so the transition call is made on every GUI event
			// while loading.
			if (GameManager != null) {
                
                // A top-three seasonal placement shows the tournament win; otherwise the standings
                // are shown.
                if (ShowCutSceneOnExit) {
					GameManager.ShowTournamentWin();
				} else {
					GameManager.ShowTournamentStandings();
				}
			}
			
		}
	}
}
