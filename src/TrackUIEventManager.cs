using UnityEngine;
using UnityEngine.UI;
public class TrackUIEventManager : MonoBehaviour 
{
	public TrackUnlockUIManager trackUnlockManager;

	private void Start()
	{

	}

	#region Public Methods
	/// <summary>
	/// This function is called when normal track is selected.
	/// </summary>
	/// <param name="TrackIndex">Track index.</param>
	public void SelectTrack(int TrackIndex)
	{
		if(Overtake_GameManager.GetInstance() == null)
			return;
		
		Overtake_GameManager.GetInstance().SelectedTrackIndex = TrackIndex;
		// Settings are saved before the car selection scene is loaded.
		Overtake_GameManager.GetInstance().Settings.Save();
		Overtake_GameManager.GetInstance().LoadCarSelectionScene();
	}

	/// <summary>
	/// This function is called when locked track is selected.
	/// </summary>
	/// <param name="TrackIndex">Track index.</param>
	public void SetTrackForUnlock(int TrackIndex)
	{
		if(Overtake_GameManager.GetInstance() == null)
			return;
		
		// SetCreditInfo reads SelectedTrackIndex, so the index must be set first. It is not saved
		// here.
		Overtake_GameManager.GetInstance().SelectedTrackIndex = TrackIndex;

		if(trackUnlockManager!=null)
		{
			trackUnlockManager.SetCreditInfo();
		}
	}

	/// <summary>
	/// This function actually unlock and select the track.
	/// </summary>
	public void UnlockSelectedTrack()
	{
		if(Overtake_GameManager.GetInstance() == null)
			return;
		
		// Unlocks whichever track SetTrackForUnlock selected most recently.
		Overtake_GameManager.GetInstance().UnlockSelectedTrack();
	}
	#endregion
}
