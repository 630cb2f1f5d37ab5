using UnityEngine;

public class GUI_QualitySettings : MonoBehaviour {

#region Public Members

#region Public Fields

	public GUISkin 	MySkin;

#endregion

#endregion
	
#region Private Members

#region Private Fields

private float 		rx = 0f;
private float		ry = 0f;

private Matrix4x4	oldMat;

private GI_GameManager gameManager;

private bool 		isShowMenu = false;
// Menu Information
private Rect 			Options_ScreenRect = new Rect(483f, 100f, 450f, 400f);
private Rect			Label_SreenRect = new Rect(580f, 120f, 430f, 80f);
private Rect			Fastest_SreenRect = new Rect(580f, 240f, 250f, 93f);
private Rect			ExtremeGraphics_SreenRect = new Rect(580f, 360f, 250f, 93f);

#endregion

#endregion
	
#region Monobehavior Methods

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start ()
	{
		this.gameManager = GI_GameManager.Instance;
	}
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	void Update ()
	{
		
	}
	
	/// <summary>
	/// This function is called when an Event occures.
	/// </summary>
	void OnGUI ()
	{		
		// Set the GUI Skin
		GUI.skin = this.MySkin;
		
		// Same 1366x768 design canvas as the other menus; the matrix is restored at the end of
		// OnGUI.
		this.rx = Screen.width/ 1366f;
		this.ry = Screen.height / 768f;
		this.oldMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(rx, ry, 1 ));
		
		
		GUI.Box(this.Options_ScreenRect, string.Empty);
		
		GUI.Label(this.Label_SreenRect, "Graphics Quality");
		
		// Quality level 0 is the first entry in the project's quality list.
		if (GUI.Button(this.Fastest_SreenRect, "Fastest"))
		{
		    // Set Fastest Quality
			QualitySettings.SetQualityLevel(0);

		    // Sleep timeout - Never dim the screen.
		    Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			// Without a game manager the quality is still applied, but this screen stays open.
			if (this.gameManager != null)
			{
				// Show Main Menu
			    this.gameManager.ShowMainMenu();
			}	
		}
		
		// QualitySettings.names.Length - 1 is the last, highest entry, whatever number of levels
		// the project defines.
		if (GUI.Button(this.ExtremeGraphics_SreenRect, "Extreme"))
		{
			// Set Quality to Extreme
			QualitySettings.SetQualityLevel(QualitySettings.names.Length-1);

		    // Sleep timeout - Never dim the screen.
		    Screen.sleepTimeout = SleepTimeout.NeverSleep;
			
			if (this.gameManager != null)
			{
				// Show Main Menu
			    this.gameManager.ShowMainMenu();
			}	
		}
			
		GUI.matrix = oldMat;		
	}
#endregion
};
