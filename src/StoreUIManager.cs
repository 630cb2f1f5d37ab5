/*
 * Store screen. Each Buy method shows a wait message with OK hidden and asks the IAP manager to
 * buy a fixed product id. The callback then either grants the reward, saves and thanks the player,
 * or shows the error text. UpdateUI shows either the buy button or the availed marker for each of
 * the four one-time offers, from profile and settings flags.
 */
using UnityEngine;
using UnityEngine.UI;
public class StoreUIManager : MonoBehaviour 
{
	public GameObject BuySuperOfferButton;
	public GameObject SuperOfferAvailed;

	public GameObject BuyAllTracksButton;
	public GameObject AllTracksOfferAvailed;

	public GameObject BuyAllCarsButton;
	public GameObject AllCarsOfferAvailed;

	public GameObject BuyAdsFreeButton;
	public GameObject AdsFreeOfferAvailed;

	public Text MsgBoxTitle;
	public Text Msg;
	public GameObject MsgBoxOkButton;

	/// <summary>
	/// Set in Start; until then every public method returns early, so presses before Start do
	/// nothing.
	/// </summary>
	private Overtake_GameManager gameManager;

	private void UpdateUI()
	{
		if(gameManager == null)
			return;
		
		// Each pair is complementary: the buy button shows only while the matching flag is false.
		BuyAdsFreeButton.SetActive(!gameManager.Settings.IsAdsFree);
		AdsFreeOfferAvailed.SetActive(gameManager.Settings.IsAdsFree);

		BuySuperOfferButton.SetActive(!gameManager.Profile.IsSuperOfferConsumed);
		SuperOfferAvailed.SetActive(gameManager.Profile.IsSuperOfferConsumed);

		BuyAllCarsButton.SetActive(!gameManager.Profile.IsAllCarsUnlocked);
		AllCarsOfferAvailed.SetActive(gameManager.Profile.IsAllCarsUnlocked);

		BuyAllTracksButton.SetActive(!gameManager.Profile.IsAllTracksUnlocked);
		AllTracksOfferAvailed.SetActive(gameManager.Profile.IsAllTracksUnlocked);
	}

	private void Start()
	{
		gameManager = Overtake_GameManager.GetInstance();
		UpdateUI();
	}


	public void BuySuperOffer()
	{
		if(gameManager == null)
			return;
		
		MsgBoxOkButton.SetActive(false);
		Msg.text = "Please wait ....";
		MsgBoxTitle.text = "Please Wait..";
		// The product id must match the one registered with the store. Success unlocks all tracks
		// and cars, adds 100000 credit and marks the offer consumed.
		gameManager.IAPManager.BuyProduct("com.minefen.overtake.superoffer",
		(bool success, string msg) => {
			if (success) {
				// Consume tokens or unlock features
				gameManager.Profile.IsAllTracksUnlocked = true;
				gameManager.Profile.IsAllCarsUnlocked = true;
				gameManager.Profile.Credit += 100000;
				gameManager.Profile.IsSuperOfferConsumed = true;
				// All profile fields are set first, so one Save persists them together.
				gameManager.Profile.Save();
				// OK is re-enabled on both outcomes so the message box can be closed.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Thank you for your purchase!";
				MsgBoxTitle.text = "Thank You";
				UpdateUI();
			} else {
				// Report purchase failure.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Sorry, an error has occured: " + msg;
				MsgBoxTitle.text = "Error";
			}
		});
	}

	public void BuyAllTracks()
	{
		if(gameManager == null)
			return;

		MsgBoxOkButton.SetActive(false);
		Msg.text = "Please wait ....";
		MsgBoxTitle.text = "Please Wait..";

		gameManager.IAPManager.BuyProduct("com.minefen.overtake.tracksoffer",
		(bool success, string msg) => {
			if (success) {
				// Consume tokens or unlock features
				gameManager.Profile.IsAllTracksUnlocked = true;
				// The tracks pack adds 50000 credit on top of the unlock.
				gameManager.Profile.Credit += 50000;
				gameManager.Profile.Save();
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Thank you for your purchase!";
				MsgBoxTitle.text = "Thank You";
				UpdateUI();
			} else {
				// Report purchase failure.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Sorry, an error has occured: " + msg;
				MsgBoxTitle.text = "Error";
			}
		});
	}

	public void BuyAllCars()
	{
		if(gameManager == null)
			return;

		MsgBoxOkButton.SetActive(false);
		Msg.text = "Please wait ....";
		MsgBoxTitle.text = "Please Wait..";
		gameManager.IAPManager.BuyProduct("com.minefen.overtake.carsoffer",
			(bool success, string msg) => {
			if (success) {
				// Consume tokens or unlock features
				gameManager.Profile.IsAllCarsUnlocked = true;
				// The cars pack adds 50000 credit on top of the unlock.
				gameManager.Profile.Credit += 50000;
				gameManager.Profile.Save();
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Thank you for your purchase!";
				MsgBoxTitle.text = "Thank You";
				UpdateUI();
			} else {
				// Report purchase failure.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Sorry, an error has occured: " + msg;
				MsgBoxTitle.text = "Error";
			}
		});
	}

	public void BuyAdsFree()
	{
		if(gameManager == null)
			return;

		MsgBoxOkButton.SetActive(false);
		Msg.text = "Please wait ....";
		MsgBoxTitle.text = "Please Wait..";

		gameManager.IAPManager.BuyProduct("com.minefen.overtake.adsfree",
		(bool success, string msg) => {
			if (success) {
				// Consume tokens or unlock features
				gameManager.AdsManager.HideBannerAd();
				gameManager.Settings.IsAdsFree = true;
				gameManager.Settings.Save();
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Thank you for your purchase!";
				MsgBoxTitle.text = "Thank You";
				UpdateUI();
			} else {
				// Report purchase failure.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Sorry, an error has occured: " + msg;
				MsgBoxTitle.text = "Error";
			}
		});
	}

	public void BuyCreditPlus()
	{
		if(gameManager == null)
			return;

		MsgBoxOkButton.SetActive(false);
		Msg.text = "Please wait ....";
		MsgBoxTitle.text = "Please Wait..";

		gameManager.IAPManager.BuyProduct("com.minefen.overtake.creditplus",
		(bool success, string msg) => {
			if (success) {
				// Consume tokens or unlock features
				gameManager.Profile.Credit += 100000;
				gameManager.Profile.Save();
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Thank you for your purchase!";
				MsgBoxTitle.text = "Thank You";
			} else {
				// Report purchase failure.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Sorry, an error has occured: " + msg;
				MsgBoxTitle.text = "Error";
			}
		});
	}

	public void BuyCrditValue()
	{
		if(gameManager == null)
			return;
		
		MsgBoxOkButton.SetActive(false);
		Msg.text = "Please wait ....";
		MsgBoxTitle.text = "Please Wait..";
		gameManager.IAPManager.BuyProduct("com.minefen.overtake.creditvalue",
		(bool success, string msg) => {
			if (success) {
				// Consume tokens or unlock features
				gameManager.Profile.Credit += 40000;
				gameManager.Profile.Save();
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Thank you for your purchase!";
				MsgBoxTitle.text = "Thank You";
			} else {
				// Report purchase failure.
				MsgBoxOkButton.SetActive(true);
				Msg.text = "Sorry, an error has occured: " + msg;
				MsgBoxTitle.text = "Error";
			}
		});
	}
}
