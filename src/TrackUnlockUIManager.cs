/*
 * Fills the unlock dialog for the track at the game manager's SelectedTrackIndex with the player's
 * credit and the track's cost. It shows Unlock when the credit covers the cost and Buy Credit
 * otherwise. SelectedTrackIndex must be set before SetCreditInfo is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class TrackUnlockUIManager : MonoBehaviour 
{
	public GameObject BuyCreditButton;

	public GameObject  UnlockButton;

	public Text YourCreditValue;

	public Text RequiredCreditValue;

	private void Start()
	{

	}

	public void SetCreditInfo()
	{
		Overtak_TrackInfo track = Overtake_GameManager.GetInstance().Tracks[Overtake_GameManager.GetInstance().SelectedTrackIndex];

		float requiredCredit = track.RequiredCredit;
		float yourCredit = Overtake_GameManager.GetInstance().Profile.Credit;
		
		YourCreditValue.text = yourCredit.ToString();
		RequiredCreditValue.text = requiredCredit.ToString();

		// Equal is enough: a cost of 5000 with 5000 credit shows Unlock, while 4999 credit shows
		// Buy Credit.
		if(requiredCredit > yourCredit)
		{
			BuyCreditButton.SetActive(true);
			UnlockButton.SetActive(false);
		}
		else
		{
			BuyCreditButton.SetActive(false);
			UnlockButton.SetActive(true);
		}
	}
}
