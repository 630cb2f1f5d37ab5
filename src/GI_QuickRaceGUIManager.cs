using UnityEngine;


 //!
 //! This enumerated type defines how the Quick Race backdrop is sized and positioned on screen.
 //!
public enum GI_GUIResultsFitMode 
{
	Offset,							///< The backdrop keeps a 1920x1280 aspect ratio and is centered vertically.
	Fill							///< The backdrop fills the whole screen.
};




 //!
 //! This class sets up the Quick race logic of the visuals and also handles backdrop sizing and centering.
 //! 
 //! \ingroup GUIScripts
 //!
[ExecuteInEditMode]			  //For GUI Designers
public class GI_QuickRaceGUIManager  : MonoBehaviour
{
		 //!
		 //! How the mode should sized and centered.
		 //!
	public GI_GUIResultsFitMode FitMode = GI_GUIResultsFitMode.Offset;

		 //!
		 //! The GUISkin of the project.
		 //!
	public GUISkin MySkin;

		 //! 
		 //! Overall background texture of FMOD Racer.
		 //! 
	public Texture2D 			BackgroundTexture;

	               //! \cond
	float 						Offset;   					// this is used to help keep the same ONscreen location of objects when the aspect ratio ISN'T correct (compensates for pillar boxing)
	           //! \endcond

		 //!
		 //! This function displays the GUI.
		 //!
	  void OnGUI () 
      {
      	Cursor.visible = true;
	    GUI.skin = MySkin;

		float CurrentScreenHeight;
	      if (FitMode == GI_GUIResultsFitMode.Offset)
	      {
		      // calculates what the correct height should be based on the width set.
		      CurrentScreenHeight = 1280 * ((float)Screen.width / 1920);
		      // For example, a 1280x1080 screen gives a height of about 853.3 and an Offset of
		      // about 113.3. A 1920x1080 screen gives 1280 and -100, so the backdrop overhangs the
		      // top and bottom.
		      Offset =  (Screen.height - CurrentScreenHeight) / 2; 
	      }
	      else
	      {
	      	//just full
	      	CurrentScreenHeight = Screen.height;
	      	Offset = 0;
	      }
	     // A missing or destroyed texture tests false, so nothing is drawn, but the cursor and
	     // skin settings above still apply.
	     if(BackgroundTexture)
	     {
		      Rect BackgroundRect = new Rect( 0.0f, Offset, Screen.width, CurrentScreenHeight );
		      GUI.DrawTexture(BackgroundRect, BackgroundTexture);
		 }
	 
   }
}
