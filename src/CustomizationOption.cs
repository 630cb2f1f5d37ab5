using UnityEngine;



#region Customization Option
/// <summary>
/// Customization option class used to control the menu options in the game.
/// </summary>
[System.Serializable]
public class CustomizationOption
{
#region Public Members
	/// <summary>
	/// Sets the name of the option to be shown in the gui.
	/// </summary>
	public string OptionName;
	/// <summary>
	/// On activation the option will call this function.
	/// </summary>
	public OnSelectionDelegate OnSelection;
	
	/// <summary>
	/// Signature of the function called on activation.
	/// </summary>
	public delegate void OnSelectionDelegate();
#endregion
};
#endregion
