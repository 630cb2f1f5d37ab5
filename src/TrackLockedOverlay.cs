/*
 * Each frame re-reads the profile from the game manager and shows either the unlocked or the
 * locked image for TrackIndex, so the overlay changes as soon as that track is unlocked.
 */
using UnityEngine;
public class TrackLockedOverlay : MonoBehaviour 
{
	public int TrackIndex;
	public GameObject UnlockedImage;
	public GameObject LockedImage;

	private Overtake_Profile profile;

	private void Start()
	{
		
	}

	private void Update()
	{
		if(Overtake_GameManager.GetInstance() != null)
		{
			profile = Overtake_GameManager.GetInstance().Profile;
		}

		// The last profile seen is kept if the manager goes missing; nothing is drawn until one
		// has been seen.
		if(profile == null)
			return;

		if(profile.IsTrackUnlocked(TrackIndex))
		{
			UnlockedImage.SetActive(true);
			LockedImage.SetActive(false);
		}
		else
		{
			UnlockedImage.SetActive(false);
			LockedImage.SetActive(true);
		}
	}
}
