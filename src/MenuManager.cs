/*
 * Runs the main menu. It switches which Menu panel is open, copies the profile's XP and credit
 * into text fields each frame, and forwards button actions to the shared game manager. Start opens
 * CurrentMenu, then creates the click AudioSource and fetches the manager and profile; Update
 * reads the profile, so it relies on Start having run. Only one menu is tracked as current, and
 * ShowMenu and ShowHideMenu close it before opening another.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
	public Text XPValue;
	public Text CreditValue;

	public Menu CurrentMenu;
	public GameObject HomeButton;

	public AudioClip ClickSound;

	public Menu ExitConfirmationMenu;

	public GameObject SuperOfferPanel;
	public GameObject TracksOfferPanel;

	private AudioSource audioSource;

	private Overtake_Profile profile;
	private Overtake_GameManager gameManager;

	// Use this for initialization
	public void Start () {
		ShowMenu(CurrentMenu);

		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = ClickSound;

		gameManager = Overtake_GameManager.GetInstance();
		profile = gameManager.Profile;
	}
	
	// Update is called once per frame
	public void Update () {
		// These are refreshed every frame rather than on change, so credit changed elsewhere, such
		// as by an ad reward, shows without a callback.
		XPValue.text = profile.XP.ToString();
		CreditValue.text = profile.Credit.ToString();

		// With no exit menu assigned, the Escape handling and the offer panels below are skipped.
		if (ExitConfirmationMenu == null) {
			return;
		}

		// toggle exit dialog
		if (Input.GetKey(KeyCode.Escape)) {
			ShowMenu(ExitConfirmationMenu);
		}

		if (gameManager != null) {

			// The super offer panel hides once the offer is consumed or all cars and tracks are
			// unlocked. The tracks panel is checked only when neither of those branches ran, which
			// includes an unassigned super panel. These panels are only ever deactivated here.
			if (gameManager.Profile.IsSuperOfferConsumed && SuperOfferPanel != null) {
				SuperOfferPanel.SetActive(false);
			}
			else if (SuperOfferPanel != null && gameManager.Profile.IsAllCarsUnlocked && gameManager.Profile.IsAllTracksUnlocked) {
				SuperOfferPanel.SetActive(false);
			}
			else if(TracksOfferPanel != null) {

				if(gameManager.Profile.IsSuperOfferConsumed || gameManager.Profile.IsAllTracksUnlocked) {
					TracksOfferPanel.SetActive(false);
				}
			}
		}
	}

	public void ShowMenu(Menu menu){
		if (CurrentMenu != null)
			CurrentMenu.IsOpen = false;

		if (menu != null) {
			CurrentMenu = menu;
			CurrentMenu.IsOpen = true;
		}
	}

	public void ShowHideMenu(Menu menu){
		// Passing the current menu toggles it; any other menu behaves as in ShowMenu.
		if (CurrentMenu == menu) {
			CurrentMenu.IsOpen = !CurrentMenu.IsOpen;
		}
		else{
			if (CurrentMenu != null)
				CurrentMenu.IsOpen = false;

			if (menu != null) {
				CurrentMenu = menu;
				CurrentMenu.IsOpen = true;
			}
		}
	}

	public void ShowHomeButton() {
		if (HomeButton != null) {
			HomeButton.SetActive(true);
		}
	}

	public void HideHomeButton() {
		if (HomeButton != null) {
			HomeButton.SetActive(false);
		}
	}

	public void PlayClickSound() {
		if (ClickSound != null) {
			audioSource.Play ();
		}
	}

	public void SelectGameMode(string GameMode) {
		try{
			// Enum.Parse is case-sensitive and throws on an unknown name or null; any failure
			// falls back to OneWay.
			Overtake_GameManager.GetInstance().GameMode = (TrafficDirections) System.Enum.Parse(typeof(TrafficDirections), GameMode);
		}catch{
			Overtake_GameManager.GetInstance().GameMode = TrafficDirections.OneWay;
		}
	}
		

	public void ShowLeaderboards() {
		Overtake_GameManager.GetInstance().GPGSMgr.ShowLeaderboards();
	}


	public void ShowAchievements() {
		Overtake_GameManager.GetInstance().GPGSMgr.ShowAchievements();
	}

	public void ChangeQualitySettings(int qualitySettings){
		// Uses the manager cached in Start, unlike the methods above, which fetch the instance on
		// each call.
		gameManager.ChangeQualitySettings(qualitySettings);
	}

	public void OpenRateUsLink() {
		// open "Google Play" link
		Application.OpenURL(gameManager.Links.GoogleAppStore);
	}

	/// <summary>
	/// Exits the game.
	/// </summary>
	public void ExitGame() {
		// quit application
		Application.Quit();
	}
}
