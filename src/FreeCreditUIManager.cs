/*
 * Rewards the player with credit for opening social pages or watching a video ad, and keeps a pair
 * of buttons per channel in step with saved flags. Each Open method opens a link from the shared
 * game manager, sets its flag and saves the settings, adds 1000 credit and saves the profile,
 * shows a message, then refreshes the buttons. Start has to run before any handler, because it
 * fetches the game manager that the other methods read. PlayVideoAd adds 500 credit only when the
 * ad callback reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCreditUIManager : MonoBehaviour {
	public string CreditMsg = "You have received credit : $ ";

	public Text CreditText;

	public GameObject LikeUs;
	public GameObject Liked;

	public GameObject FollowUs;
	public GameObject Following;

	public GameObject PlusUs;
	public GameObject Plused;

	public GameObject Subscribe;
	public GameObject Subscribed;

	public GameObject VisitUs;
	public GameObject Visited;

	private Overtake_GameManager gameManager;

	/// <summary>
	/// Each pair shows exactly one object: the "ask" button while its flag is false and the "done"
	/// object once the flag is true.
	/// </summary>
	void UpdateButtons() {
		LikeUs.SetActive(!gameManager.Settings.IsLikedUs);
		Liked.SetActive(gameManager.Settings.IsLikedUs);

		FollowUs.SetActive(!gameManager.Settings.IsFollowUs);
		Following.SetActive(gameManager.Settings.IsFollowUs);

		PlusUs.SetActive(!gameManager.Settings.IsPlusUs);
		Plused.SetActive(gameManager.Settings.IsPlusUs);

		Subscribe.SetActive(!gameManager.Settings.IsSubscribedToUs);
		Subscribed.SetActive(gameManager.Settings.IsSubscribedToUs);

		VisitUs.SetActive(!gameManager.Settings.IsVisitedUs);
		Visited.SetActive(gameManager.Settings.IsVisitedUs);
	}

	// Use this for initialization
	public void Start () {
		gameManager = Overtake_GameManager.GetInstance();

		UpdateButtons();
	}

	public void OpenGameFacebookPage() {
		Application.OpenURL(gameManager.Links.GameFacebookPage);

		// Once this flag is saved, UpdateButtons hides the LikeUs button, so this reward is no
		// longer offered through it.
		gameManager.Settings.IsLikedUs = true;
		gameManager.Settings.Save();
		gameManager.Profile.Credit += 1000;
		gameManager.Profile.Save();

		// CreditText may be left unassigned; Unity's object-to-bool check skips the message when
		// it is missing or destroyed.
		if(CreditText)
			CreditText.text = CreditMsg + "1000";

		UpdateButtons();
	}

	public void OpenCompanyFacebookPage() {
		Application.OpenURL(gameManager.Links.CompanyFacebookPage);

		// The company page drives the VisitUs/Visited pair, not the LikeUs pair used by the game
		// page.
		gameManager.Settings.IsVisitedUs = true;
		gameManager.Settings.Save();
		gameManager.Profile.Credit += 1000;
		gameManager.Profile.Save();

		if(CreditText)
			CreditText.text = CreditMsg + "1000";

		UpdateButtons();
	}

	public void OpenCompanyTwitterPage() {
		Application.OpenURL(gameManager.Links.Twitter);

		gameManager.Settings.IsFollowUs = true;
		gameManager.Settings.Save();
		gameManager.Profile.Credit += 1000;
		gameManager.Profile.Save();

		if(CreditText)
			CreditText.text = CreditMsg + "1000";

		UpdateButtons();
	}

	public void OpenCompanyYoutubeChannel() {
		Application.OpenURL(gameManager.Links.YoutubeChannel);

		gameManager.Settings.IsSubscribedToUs = true;
		gameManager.Settings.Save();
		gameManager.Profile.Credit += 1000;
		gameManager.Profile.Save();

		if(CreditText)
			CreditText.text = CreditMsg + "1000";

		UpdateButtons();
	}

	public void OpenCompanyGooglePlusPage() {
		Application.OpenURL(gameManager.Links.GooglePlus);

		gameManager.Settings.IsPlusUs = true;
		gameManager.Settings.Save();
		gameManager.Profile.Credit += 1000;
		gameManager.Profile.Save();

		if(CreditText)
			CreditText.text = CreditMsg + "1000";

		UpdateButtons();
	}

	/// <summary>
	/// Plays the video ad.
	/// </summary>
	public void PlayVideoAd() {
		// check if video ad is available
		if (gameManager.AdsManager.IsVideoAdReady()) {

			// The delegate runs when the ad ends; credit is added and saved only when it reports
			// success, and any other result shows the retry message.
			gameManager.AdsManager.ShowVideoAd (delegate(bool success) {
				if (success) {
					// increament credit
					gameManager.Profile.Credit += 500;
					gameManager.Profile.Save();

					if(CreditText)
						CreditText.text = CreditMsg + "500";
				}
				else if(CreditText)
					CreditText.text = "Sorry, something happened. Please try again later.";
			});
		} 
		else
		if(CreditText)
			CreditText.text = "Sorry, Video ad is not available. Please try later.";
	}
}
