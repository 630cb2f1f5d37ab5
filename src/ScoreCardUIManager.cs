/*
 * Shows the post-race score card. It animates four progress bars (XP, distance, overtakes, speed)
 * through achievement tiers, posts the profile totals to four leaderboards, and offers an
 * interstitial and a rewarded video ad. Start fetches the shared game manager, caches both ads,
 * sets up two AudioSources, then starts four coroutines that run side by side, each stepping once
 * every 0.1 seconds. Each coroutine starts from the tier matching the manager's start value and
 * moves a running value in twentieths of the gap to the next tier. Whenever it crosses a
 * threshold, it plays the coin sound and advances the labels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ScoreCardUIManager : MonoBehaviour {
	public string CreditMsg = "You have received credit : $ ";
	public Text CreditText;

	public AudioClip ClickSound;
	public AudioClip CoinSound;

	public Text TotalCredit;

	public Text XPEarned;
	public Text XPCurrent;
	public Text XPNext;
	public Image XPProgressBar;

	public Text DistanceEarned;
	public Text DistanceCurrent;
	public Text DistanceNext;
	public Image DistanceProgressBar;

	public Text OvertakesEarned;
	public Text OvertakesCurrent;
	public Text OvertakesNext;
	public Image OvertakesProgressBar;

	public Text MaxSpeed;
	public Text SpeedCurrent;
	public Text SpeedNext;
	public Image SpeedProgressBar;

	private AudioSource clickAudioSource;
	private AudioSource coinAudioSource;

	private Overtake_GameManager gameManager;
	private AchievementsManager achMgr;

	private Overtake_Achievement currentXPAch;
	private Overtake_Achievement nextXPAch;

	private Overtake_Achievement currentDistanceAch;
	private Overtake_Achievement nextDistanceAch;

	private Overtake_Achievement currentOvertakesAch;
	private Overtake_Achievement nextOvertakesAch;

	private Overtake_Achievement currentSpeedAch;
	private Overtake_Achievement nextSpeedAch;

	/// <summary>
	/// Per-step increments: one twentieth of the gap between the current and next achievement, or 1
	/// when that gap is zero or negative.
	/// </summary>
	private float xpFactor = 0f;
	private float distanceFactor = 0f;
	private float overtakesFactor = 0f;
	private float speedFactor = 0f;
	private float crFactor = 0f;

	private bool isXPCalculationDone = false;
	private bool isCRCalculationDone = false;

	private bool isInterstitialAdsLoaded = false;

	// Use this for initialization
	void Start () {
		gameManager = Overtake_GameManager.GetInstance();
		gameManager.AdsManager.CacheInterstitialAd ();
		gameManager.AdsManager.CacheVideoAd ();

		achMgr = gameManager.Achievements;

		TotalCredit.text = gameManager.Profile.Credit.ToString("0");

		coinAudioSource = gameObject.AddComponent<AudioSource>();
		// A spatialBlend of 0 plays the clips as 2D sounds, with no falloff from the camera
		// position.
		coinAudioSource.clip = CoinSound;
		coinAudioSource.spatialBlend = 0f;

		clickAudioSource = gameObject.AddComponent<AudioSource>();
		clickAudioSource.clip = ClickSound;
		clickAudioSource.spatialBlend = 0f;

		StartCoroutine (UpdateXP());
		StartCoroutine (UpdateDistance());
		StartCoroutine (UpdateOvertakes());
		StartCoroutine (UpdateSpeed());

		UnlockAchievements unlockAchievements = new UnlockAchievements();
		unlockAchievements.Init();
		// Unlocks are checked against the profile's totals after the race, not the animated
		// values.
		unlockAchievements.Update(gameManager.Profile.XP, gameManager.Profile.TotalDistance, gameManager.Profile.MaxSpeed, gameManager.Profile.TotalOvertakes);

		// The casts to long drop any fraction, for example a total of 12.7 posts as 12; the result
		// callbacks are empty.
		gameManager.GPGSMgr.PostScore("LEADERBOARD_ID_XP", (long) gameManager.Profile.XP, delegate (bool success) {
		});

		gameManager.GPGSMgr.PostScore("LEADERBOARD_ID_DISTANCE", (long) gameManager.Profile.TotalDistance, delegate (bool success) {
		});

		gameManager.GPGSMgr.PostScore("LEADERBOARD_ID_OVERTAKES", (long) gameManager.Profile.TotalOvertakes, delegate (bool success) {
		});

		gameManager.GPGSMgr.PostScore("LEADERBOARD_ID_SPEED", (long) gameManager.Profile.MaxSpeed, delegate (bool success) {
		});
	}

	void Update() {
		// The interstitial is shown only from the second run onward. Update keeps checking every
		// frame until an ad is available, and stops once AdsManager reports one shown.
		if ((gameManager.Settings.RunCount > 1) && !gameManager.AdsManager.IsInterstitialAdShown
			&& gameManager.AdsManager.IsInterstitialAdAvailable()) {
			gameManager.AdsManager.ShowInterstitialAd ();
		} 
	}

	/// <summary>
	/// Steps a running credit value from StartCredit toward the profile's credit every 0.1 s, adds
	/// each step to earnedCR, then sets isCRCalculationDone.
	/// </summary>
	IEnumerator UpdateCredit() {
		float CR = gameManager.StartCredit;
		float earnedCR = 0f;

		while (CR < gameManager.Profile.Credit) {
			CR += crFactor;
			earnedCR += crFactor;

			yield return new WaitForSeconds(.1f);
		}

		isCRCalculationDone = true;
	}

	IEnumerator UpdateXP() {
		XPEarned.text = gameManager.Profile.XP.ToString("0");

		// The tier is looked up from the manager's StartXP, and the next tier from that tier.
		currentXPAch = achMgr.GetCurrentXPAchievement(gameManager.StartXP);
		nextXPAch = achMgr.GetNextXPAchievement(currentXPAch);

		float XP = currentXPAch.RequiredPoints;
		// The "##" format prints nothing for zero, so a tier that needs 0 points shows as
		// "Name()".
		XPCurrent.text = currentXPAch.Name + "(" + currentXPAch.RequiredPoints.ToString("##") + ")";
		XPNext.text = nextXPAch.Name + " (" + nextXPAch.RequiredPoints.ToString("##") + ")";

		XPProgressBar.fillAmount = 0f;
		// Example: current 100 and next 300 give xpFactor 10, so crossing that gap takes 20 steps,
		// about 2 seconds.
		xpFactor = (nextXPAch.RequiredPoints - currentXPAch.RequiredPoints) / 20f;
		if (xpFactor <= 0f)
			xpFactor = 1;

		float progress = (gameManager.Profile.XP / nextXPAch.RequiredPoints) / 20;

		// The running value begins at the current tier's threshold, not at StartXP, and the loop
		// can overshoot the profile XP by up to one step.
		while (XP < gameManager.Profile.XP) {
			XP += xpFactor;

			// When the next achievement is the same as the current one, the bar is shown full and
			// the animation stops; Image.fillAmount clamps 100 to 1.
			if (currentXPAch == nextXPAch) {
				XPProgressBar.fillAmount = 100;
				break;
			}

			// Each step adds the profile-to-next-threshold ratio spread over 20 steps; fillAmount
			// is clamped to 0..1, so overfill shows as full.
			XPProgressBar.fillAmount += progress;

			// A single step advances at most one tier; a larger jump is caught on the following
			// steps.
			if (XP >= nextXPAch.RequiredPoints) {

				coinAudioSource.Play();

				currentXPAch = nextXPAch;
				nextXPAch = achMgr.GetNextXPAchievement(currentXPAch);

				xpFactor = (nextXPAch.RequiredPoints - currentXPAch.RequiredPoints) / 20f;
				if (xpFactor <= 0f)
					xpFactor = 1;

				progress = (gameManager.Profile.XP / nextXPAch.RequiredPoints) / 20;

				XPProgressBar.fillAmount = 0f;
				XPCurrent.text = currentXPAch.Name + "("+ currentXPAch.RequiredPoints.ToString("##") + ")";
				XPNext.text = nextXPAch.Name + " (" + nextXPAch.RequiredPoints.ToString("##") + ")";
			}

			yield return new WaitForSeconds(.1f);
		}

		isXPCalculationDone = true;
	}

	IEnumerator UpdateDistance() {
		// Shows up to two decimals, for example 12.5 becomes "12.5 KM" and 12 becomes "12 KM".
		DistanceEarned.text = gameManager.Profile.TotalDistance.ToString("0.## KM");	

		currentDistanceAch = achMgr.GetCurrentDistanceAchievement(gameManager.StartDistance);
		nextDistanceAch = achMgr.GetNextDistanceAchievement(currentDistanceAch);

		float Distance = currentDistanceAch.RequiredPoints;
		DistanceCurrent.text = currentDistanceAch.Name + "(" + currentDistanceAch.RequiredPoints.ToString("##") + ")";
		DistanceNext.text = nextDistanceAch.Name + " (" + nextDistanceAch.RequiredPoints.ToString("##") + ")";

		DistanceProgressBar.fillAmount = 0f;
		distanceFactor = (nextDistanceAch.RequiredPoints - currentDistanceAch.RequiredPoints) / 20f;

		if (distanceFactor <= 0f)
			distanceFactor = 1;
		
		float progress = (gameManager.Profile.TotalDistance / nextDistanceAch.RequiredPoints) / 20;

		// Same stepping as UpdateXP, but this loop sets no completion flag when it ends.
		while (Distance < gameManager.Profile.TotalDistance) {
			Distance += distanceFactor;

			if (currentDistanceAch == nextDistanceAch) {
				DistanceProgressBar.fillAmount = 1;
				break;
			}

			DistanceProgressBar.fillAmount += progress;

			if (Distance >= nextDistanceAch.RequiredPoints) {

				coinAudioSource.Play();

				currentDistanceAch = nextDistanceAch;
				nextDistanceAch = achMgr.GetNextDistanceAchievement(currentDistanceAch);

				distanceFactor = (nextDistanceAch.RequiredPoints - currentDistanceAch.RequiredPoints) / 20f;
				if (distanceFactor <= 0f)
					distanceFactor = 1;

				progress = (gameManager.Profile.TotalDistance / nextDistanceAch.RequiredPoints) / 20;
				
				DistanceProgressBar.fillAmount = 0f;
				DistanceCurrent.text = currentDistanceAch.Name + "(" + currentDistanceAch.RequiredPoints.ToString("##") + ")";
				DistanceNext.text = nextDistanceAch.Name + " (" + nextDistanceAch.RequiredPoints.ToString("##") + ")";
			}

			yield return new WaitForSeconds(.1f);
		}
	}

	IEnumerator UpdateOvertakes() {
		OvertakesEarned.text = gameManager.Profile.TotalOvertakes.ToString("0");	

		currentOvertakesAch = achMgr.GetCurrentOvertakesAchievement(gameManager.StartOvertakes);
		nextOvertakesAch = achMgr.GetNextOvertakesAchievement(currentOvertakesAch);

		float Overtakes = currentOvertakesAch.RequiredPoints;
		OvertakesCurrent.text = currentOvertakesAch.Name + "(" + currentOvertakesAch.RequiredPoints.ToString("##") + ")";
		OvertakesNext.text = nextOvertakesAch.Name + " (" + nextOvertakesAch.RequiredPoints.ToString("##") + ")";

		OvertakesProgressBar.fillAmount = 0f;
		overtakesFactor = (nextOvertakesAch.RequiredPoints - currentOvertakesAch.RequiredPoints) / 20f;

		if (overtakesFactor <= 0f)
			overtakesFactor = 1;

		float progress = (gameManager.Profile.TotalOvertakes / nextOvertakesAch.RequiredPoints) / 20;

		// Same stepping as UpdateXP, driven by TotalOvertakes and the overtakes tiers.
		while (Overtakes < gameManager.Profile.TotalOvertakes) {
			Overtakes += overtakesFactor;

			if (currentOvertakesAch == nextOvertakesAch) {
				OvertakesProgressBar.fillAmount = 1;
				break;
			}

			OvertakesProgressBar.fillAmount += progress;

			if (Overtakes >= nextOvertakesAch.RequiredPoints) {

				coinAudioSource.Play();

				currentOvertakesAch = nextOvertakesAch;
				nextOvertakesAch = achMgr.GetNextOvertakesAchievement(currentOvertakesAch);

				overtakesFactor = (nextOvertakesAch.RequiredPoints - currentOvertakesAch.RequiredPoints) / 20f;
				if (overtakesFactor <= 0f)
					overtakesFactor = 1;

				progress = (gameManager.Profile.TotalOvertakes / nextOvertakesAch.RequiredPoints) / 20;

				OvertakesProgressBar.fillAmount = 0f;
				OvertakesCurrent.text = currentOvertakesAch.Name + "(" + currentOvertakesAch.RequiredPoints.ToString("##") + ")";
				OvertakesNext.text = nextOvertakesAch.Name + " (" + nextOvertakesAch.RequiredPoints.ToString("##") + ")";
			}
			
			yield return new WaitForSeconds(.1f);
		}
	}

	IEnumerator UpdateSpeed() {
		// The label shows the manager's MaxSpeed, the tier comes from OldMaxSpeed, and the bar is
		// driven by Profile.MaxSpeed.
		MaxSpeed.text = gameManager.MaxSpeed.ToString("0 KM/h");	

		currentSpeedAch = achMgr.GetCurrentSpeedAchievement(gameManager.OldMaxSpeed);
		nextSpeedAch = achMgr.GetNextSpeedAchievement(currentSpeedAch);

		float Speed = currentSpeedAch.RequiredPoints;
		SpeedCurrent.text = currentSpeedAch.Name + "(" + currentSpeedAch.RequiredPoints.ToString("##") + ")";
		SpeedNext.text = nextSpeedAch.Name + " (" + nextSpeedAch.RequiredPoints.ToString("##") + ")";

		SpeedProgressBar.fillAmount = 0f;
		speedFactor = (nextSpeedAch.RequiredPoints - currentSpeedAch.RequiredPoints) / 20f;

		if (speedFactor <= 0f)
			speedFactor = 1;

		float progress = (gameManager.Profile.MaxSpeed / nextSpeedAch.RequiredPoints) / 20;
		// A factor of exactly 1 skips the animation and fills the bar at once to the full ratio.
		// Any gap of exactly 20 also gives this, for example 100 to 120.
		if (speedFactor == 1) {
			SpeedProgressBar.fillAmount = (progress) * 20f;
		}

		// The loop also stops after a tier change whose new gap gives a factor of 1.
		while (Speed < gameManager.Profile.MaxSpeed && speedFactor != 1) {
			Speed += speedFactor;

			if (currentSpeedAch == nextSpeedAch) {
				SpeedProgressBar.fillAmount = 1;
				break;
			}

			SpeedProgressBar.fillAmount += progress;

			if (Speed >= nextSpeedAch.RequiredPoints) {

				coinAudioSource.Play();

				currentSpeedAch = nextSpeedAch;
				nextSpeedAch = achMgr.GetNextSpeedAchievement(currentSpeedAch);

				speedFactor = (nextSpeedAch.RequiredPoints - currentSpeedAch.RequiredPoints) / 20f;
				if (speedFactor <= 0f)
					speedFactor = 1;

				progress = (gameManager.Profile.MaxSpeed / nextSpeedAch.RequiredPoints) / 20;

				SpeedProgressBar.fillAmount = 0f;
				SpeedCurrent.text = currentSpeedAch.Name + "(" + currentSpeedAch.RequiredPoints.ToString("##") + ")";
				SpeedNext.text = nextSpeedAch.Name + " (" + nextSpeedAch.RequiredPoints.ToString("##") + ")";
			}

			yield return new WaitForSeconds(.1f);
		}

		isXPCalculationDone = true;
	}

	public void BackToMainMenu() {
		clickAudioSource.Play();

		gameManager.ShowMainMenu(true);
	}

	public void ReTry() {
		clickAudioSource.Play();
		
		gameManager.StartRacing();
	}

	/// <summary>
	/// Uses the same video-ad reward flow as the free-credit screen, with a click sound first;
	/// credit and save happen only in the success callback.
	/// </summary>
	public void FreeCredit() {
		clickAudioSource.Play();

		// check if video ad is available
		if (gameManager.AdsManager.IsVideoAdReady()) {

			gameManager.AdsManager.ShowVideoAd (delegate(bool success) {
				if (success) {
					// increament credit
					gameManager.Profile.Credit += 500;
					gameManager.Profile.Save();

					if(CreditText)
						CreditText.text = CreditMsg + "500";
				}
				else if(CreditText) {
					CreditText.text = "Sorry, something happened. Please try again later.";
				}
			});
		} 
		else if(CreditText) {
			CreditText.text = "Sorry, Video ad is not available. Please try later.";
		}
	}

	public void MoreGames() {
		clickAudioSource.Play();
	}
}
