using UnityEngine;


 //!
 //! This enumerated type defines modes used by the Profile GUI Manager to determine how Profile data will be displayed.
 //!
public enum GI_GUIProfileDisplayMode 
{
	/// <summary>
	/// Inline is the default for DisplayMode. Values follow declaration order, so reordering or
	/// inserting entries changes what settings already saved with a scene resolve to.
	/// </summary>
	Inline,							///< The profile will be displayed within the main display area (this requires a GUISkin [MySkin] be setup).
	Overlay							///< The profile will be displayed by loading the standard Unity Level. 
									///< In this case the profile should be the first level to load after the load screen.
};




 //!
 //! This class controls profile creation style GUI.
 //! 
 //! 
 //! This class holds the settings used to display Profile data.
 //!
 //! \ingroup GUIScripts
public class GI_ProfileGUIManager : MonoBehaviour {

	 //!
	 //! What mode the loaded profile should be displayed with.
	 //!
	public GI_GUIProfileDisplayMode DisplayMode = GI_GUIProfileDisplayMode.Inline;

	 //!
	 //! Holds the GUISkin of the project. 
	 //! 
	 //! This is only used by the Inline Display Mode.
	 //!
	public GUISkin MySkin;


}
