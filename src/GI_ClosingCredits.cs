/*
 * Plays an end-of-game credit roll and then quits the application. Awake starts the fade-in, fills
 * the list of titled groups and blocks skipping on the first showing. Update waits for the fade
 * and moves ScrollOffset up until it passes TerminationOffset or a key aborts, then starts
 * QuitApplication. OnGUI scales a 1920x1280 reference layout to the screen, and ShowCredits stacks
 * the logo, heading and groups downward from ScrollOffset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One group of the roll: a heading followed by its lines, each line drawn as one 50-unit row.
/// </summary>
public class GI_CreditRollItem {
	public string Title;
	public List< string > Names = new List< string >();
}

/// <summary>
/// InnerVSpace is added after a group heading and OuterVSpace after its last line, on top of the
/// fixed 50 per line.
/// </summary>
public class GI_CreditRoll {
	public float InnerVSpace = 50f;
	public float OuterVSpace = 400f;
	public List< GI_CreditRollItem > Credits = new List< GI_CreditRollItem >();	
}

public class GI_ClosingCredits : MonoBehaviour {
	
	public GUISkin MySkin;
	public Texture2D GIRacingLogo;
	
	private GI_RaceCameraManager CameraManager;
	private GI_AudioManager AudioManager;

	private GI_CreditRoll CreditRoll = new GI_CreditRoll();
	/// <summary>
	/// Starts all zero, so the first ShowCredits call with a camera manager sets the viewport.
	/// </summary>
	private Rect OldViewportRect = new Rect(0,0,0,0);
	/// <summary>
	/// Screen-to-reference scale factors, recomputed on each OnGUI call.
	/// </summary>
	private float rx = 0;
	private float ry = 0;
	/// <summary>
	/// FadingIn holds Update still until FadeIn ends; FadingOut stops a second quit coroutine from
	/// starting.
	/// </summary>
	private bool FadingIn = true;
	private bool FadingOut = false;
	
	/// <summary>
	/// Alpha for all GUI drawing: FadeIn raises it from 0 to 1, and QuitApplication lowers it back.
	/// </summary>
	private Color GUIColor = new Color(1,1,1,0.0f);
	/// <summary>
	/// Reused for every drawn element; x 960 and width 960 put the text in the right half of the
	/// 1920-wide reference space.
	/// </summary>
	private Rect CreditRect = new Rect(960,0,960,50);
	
	/// <summary>
	/// Reference-space y of the logo's top, falling by ScrollSpeed each second. With the defaults
	/// the roll travels 1380 - (-12035) = 13415 units, about 537 seconds at 25 per second.
	/// </summary>
	public float ScrollOffset = 1380.0f;
	public float ScrollSpeed = 25.0f;
	public float TerminationOffset = -12035.0f;
	
	/// <summary>
	/// Lets any key cut the roll short; Awake clears it on the first showing.
	/// </summary>
	private bool AbortEnabled = true;
	
	void Awake() {
		AudioManager = GI_AudioManager.Instance;
		CameraManager = GI_RaceCameraManager.Instance; 

		// Fade in
		if(CameraManager != null) {
			// 1 is the covered end of the range that FadeIn counts down from.
			CameraManager.SetScreenFade(1.0f);
		}
		
		GUIColor.a = 0.0f;
		// Scrolling starts after the 2 s fade plus the 3 s hold inside FadeIn.
		StartCoroutine(FadeIn(2.0f));
		
		GI_CreditRollItem Cri = new GI_CreditRollItem();
		Cri.Title = "Developed By";
		Cri.Names.Add("Alex Carter");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Additional Code";
		Cri.Names.Add("Unity Technologies");
		Cri.Names.Add("Some of the code is derived from");
		Cri.Names.Add("scripts written by Unity Technologies");
		Cri.Names.Add("as part of their Unity Car tutorial.");
		Cri.Names.Add("Many Thanks");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Artificial Intelligence Design";
		Cri.Names.Add("Alex Carter");
		Cri.Names.Add("Sam Porter");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Lead Consultant";
		Cri.Names.Add("Sam Porter");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Additional Consultants";
		Cri.Names.Add("Chris Dalton");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "3D Car Models - Base Models";
		Cri.Names.Add("Unity Technologies");
		Cri.Names.Add("Part of their Unity Car Tutorial");
		Cri.Names.Add("Visit http://www.unity3d.com");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Car Texture and Model Modifications";
		Cri.Names.Add("Alex Carter");
		Cri.Names.Add("Deformation of Damage Models");
		Cri.Names.Add("Additional Textures and Decals");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Woodland Drive Track Model";
		Cri.Names.Add("Robin Hale");
		Cri.Names.Add("Northbridge Academy");
		Cri.Names.Add("Developed for GI Racing Student Project");
		Cri.Names.Add("http://www.northbridge-academy.example");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "3D Trophy Models";
		Cri.Names.Add("TurboSquid Name - modeler42");
		Cri.Names.Add("Purchased from TurboSquid");
		Cri.Names.Add("http://www.turbosquid.net");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Song - GI Racing";
		Cri.Names.Add("Written by Alex Carter");
		Cri.Names.Add("Produced by Alex Carter");
		Cri.Names.Add("Performed by Alex Carter");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Song - Trophy Room Music";
		Cri.Names.Add("Written by Alex Carter");
		Cri.Names.Add("Produced by Alex Carter");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Car Engine Sounds";
		Cri.Names.Add("Unity Technologies");
		Cri.Names.Add("Distributed as part of their");
		Cri.Names.Add("Car tutorial. Many Thanks.");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "All Other Sounds";
		Cri.Names.Add("Created by Alex Carter or from various");
		Cri.Names.Add("public domain sound libraries.");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Additional Thanks";
		Cri.Names.Add("Sam Porter");
		Cri.Names.Add("Thanks for being there buddy whenever");
		Cri.Names.Add("I got stuck and needed help.");
		Cri.Names.Add("He's not just a CEO folks, he's also one");
		Cri.Names.Add("heck of a developer.");
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "Special Thanks";
		Cri.Names.Add("Jamie Quinn");
		Cri.Names.Add("My Partner of 22 years");
		Cri.Names.Add("I wasn't always the most ... reasonable ...");
		Cri.Names.Add("while making this game. Thanks for putting");
		Cri.Names.Add("up with it and supplying me with Pringles.");
		CreditRoll.Credits.Add(Cri);
		
		// Blank group used as a gap: 50 + 6 x 50 + 400 = 750 units of empty space before the final
		// block.
		Cri = new GI_CreditRollItem();
		Cri.Title = string.Empty;
		Cri.Names.Add(string.Empty);
		Cri.Names.Add(string.Empty);
		Cri.Names.Add(string.Empty);
		Cri.Names.Add(string.Empty);
		Cri.Names.Add(string.Empty);
		Cri.Names.Add(string.Empty);
		CreditRoll.Credits.Add(Cri);
		
		Cri = new GI_CreditRollItem();
		Cri.Title = "(c) Copyright 2012 Northbridge Academy. All Rights Reserved.";
		Cri.Names.Add("Do you want to make your own Racing Game?");
		Cri.Names.Add("This game is part of a Game Developer Video Training series");
		Cri.Names.Add("available at www.northbridge-academy.example as part of our");
		Cri.Names.Add("Game Developer Package.");
		Cri.Names.Add("Visit us at http://www.northbridge-academy.example");
		Cri.Names.Add("Start making your own games!");
		CreditRoll.Credits.Add(Cri);

		// The stored flag reads 0 until it is set here, so the first showing can't be skipped, and
		// later showings can be cut short by any key.
		if(PlayerPrefs.GetInt("Force Full Credits", 0) == 0) {
			AbortEnabled = false;
			PlayerPrefs.SetInt("Force Full Credits", 1);
		}
	}
		
	void Update() {
		if(FadingIn) { return; }
		
		// Scroll credits
		if(ScrollOffset >= TerminationOffset) {
			ScrollOffset -= ScrollSpeed * Time.deltaTime;
		}

		// Quit
		if(ScrollOffset < TerminationOffset && !FadingOut) {
			if(AudioManager) { AudioManager.StopMusic(7.0f); }
			FadingOut = true;
			StartCoroutine(QuitApplication(4.0f, 3.0f));
		}
		else if(Input.anyKeyDown && AbortEnabled && !FadingOut) {
			if(AudioManager) { AudioManager.StopMusic(2.5f); }
			FadingOut = true;
			StartCoroutine(QuitApplication(0.0f, 2.5f));
		}
		
	}
	
	/// <summary>
	/// Moves the camera fade from 1 toward 0 and the GUI alpha from 0 toward 1 over fadeTime. It
	/// then holds 3 s before clearing FadingIn, which lets Update begin scrolling.
	/// </summary>
	IEnumerator FadeIn(float fadeTime) {
		float Timer = 0;
		while(Timer < fadeTime) {
			Timer += Time.deltaTime;
			if(CameraManager) { CameraManager.SetScreenFade(1.0f - Timer/fadeTime); }
			GUIColor.a = Timer/fadeTime;
			yield return null;
		}
		Timer = 0.0f;
		while(Timer < 3.0f) {
			Timer += Time.deltaTime;
			yield return null;
		}
		FadingIn = false;
	}
	
	/// <summary>
	/// Waits preDelay seconds, then over delay seconds covers the camera and fades the text out
	/// before quitting; Application.Quit does nothing in the editor.
	/// </summary>
	IEnumerator QuitApplication(float preDelay, float delay) {
		
		float Timer = 0;
		while(Timer < preDelay) {
			Timer += Time.deltaTime;
			yield return null;
		}
		Timer = 0.0f;
		
		while(Timer < delay) {
			Timer += Time.deltaTime;
			if(CameraManager) { CameraManager.SetScreenFade(Timer/delay); }
			GUIColor.a = 1.0f - Timer/delay;
			yield return null;
		}
		Application.Quit();		
	}

	void OnGUI() {
		// Hide the mouse
		Cursor.visible = false;

		// Get new resolution-proportional screen scale ratios since user can change resolution from menu options
		rx = Screen.width/1920f;
		// A 1280x720 screen, for example, gives rx 0.667 and ry 0.5625, so a 960-wide reference
		// rect draws 640 pixels wide.
		ry = Screen.height/1280f;
	
		// Link up skin and color
		GUI.skin = MySkin;
		GUI.color = GUIColor;

		// Save the GUI matrix
		Matrix4x4 savedMatrix = GUI.matrix;
	
		// Resize GUI to resoltion
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1));
		// Every rect in ShowCredits is given in reference units, and the saved matrix is restored
		// right after so other GUI code is unaffected.
		ShowCredits();
		GUI.matrix = savedMatrix;
	}
	
	void ShowCredits() {
		
		
		// Handle the camera offset coordinates - if the viewport has not moved, dont bother updating it as this calc is 
		// based on relative resolution to the ideal game resolution (1080p). If the viewport has not moved, no need
		// to change it.
		if(CameraManager != null) {
			// Places the camera in a left strip (reference x 20 to 940, y 20 to 1260) while the
			// credits fill the right half.
			if(OldViewportRect.x != 20.0f || OldViewportRect.y != 20.0f*ry || OldViewportRect.width != 920.0f*rx || OldViewportRect.height != 1240.0f*ry) {
				Rect NewViewportRect = new Rect(20.0f*rx, 20.0f*ry, 920.0f*rx, 1240.0f*ry);
				CameraManager.SetViewportRect(NewViewportRect);
				OldViewportRect = NewViewportRect;
			}
		}

		
		// yp walks down the layout, so each element sits at ScrollOffset plus the heights above
		// it.
		float yp = ScrollOffset;
		
		// DRAW LOGO
		if(GIRacingLogo != null) {
			// The logo is 185 tall, so it keeps drawing until it has fully scrolled off the top.
			if(yp > -200) {
				CreditRect.y = yp;
				CreditRect.height = 185;
				CreditRect.x = 1040;
				CreditRect.width = 800;
				GUI.DrawTexture(CreditRect, GIRacingLogo);
			}
		}
		yp += 150;
		
		
		// DRAW TITLE
		CreditRect.x = 960;
		// x and width are reset here because the logo changed them.
		CreditRect.y = yp;
		CreditRect.width = 960;
		CreditRect.height = 100;
		
		if(yp > -110) {
			GUI.Label(CreditRect, "A Northbridge Academy Student Project", "Credit Title");
		}
		// Together with the 150 above, this puts the first group heading 750 units below
		// ScrollOffset.
		yp += 600;
		
		// Draw all credits
		for(int i = 0; i < CreditRoll.Credits.Count; i ++) {
			
			// Draw group title
			if(yp > -100 && yp < 1290) {
				CreditRect.y = yp;
				CreditRect.height = 100;
				GUI.Label(CreditRect, CreditRoll.Credits[i].Title, "Credit Title");
			}
			yp += CreditRoll.InnerVSpace;
			
			// Draw names
			CreditRect.height = 50;
			foreach(string S in CreditRoll.Credits[i].Names) {
				// For example, a heading at Y with two lines puts them at Y+100 and Y+150, and the
				// next heading at Y+550.
				yp += 50;
				if(yp > -100 && yp < 1290) {
					CreditRect.y = yp;
					GUI.Label(CreditRect, S, "Credit Name");
				}
			}
			yp += CreditRoll.OuterVSpace;
		}
	}
}
