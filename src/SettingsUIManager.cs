/*
 * Settings screen. Start reads the game manager's shared settings and Play Games wrapper, marks
 * the current quality tile, shows sign-in or sign-out, and loads the four sliders and labels.
 * Slider handlers write straight into the shared settings object; nothing here saves them. A
 * quality choice shows a wait message and is applied two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingsUIManager : MonoBehaviour 
{
	public MarkSelected QualitySettingsMarker;

	public Image LowGraphics;
	public Outline LowGraphicsOutline;

	public Image NormalGraphics;
	public Outline NormalGraphicsOutline;

	public Image HighGraphics;
	public Outline HighGraphicsOutline;

	public Text QualitySettingsWaitMsg;
	public GameObject OkWaitButton;

	public Slider SteeringSensitivitySlider;
	public Text SteeringSensitivityValue;

	public Slider CamHeightSlider;
	public Text CamHeightValue;

	public Slider CamDistanceSlider;
	public Text CamDistanceValue;

	public Slider CamMaxFOVSlider;
	public Text CamMaxFOVValue;

	public GameObject SignInButton,SignOutButton;

	/// <summary>
	/// Same object as the game manager's Settings, so slider edits are seen by every other reader
	/// at once.
	/// </summary>
	private Overtake_Settings settings;
	private Overtake_GPGServices googlePlayGameServices;

	private int qualitySettings;
	private string waitingMsg = "We are applying selected Quality Settings...";

	private void UpdateUI()
	{
		if(QualitySettingsMarker!=null)
		{
			// 0 maps to Low and 1 to Normal; any other value is shown as High.
			if(settings.GraphicsQuality == 0)
			{
				QualitySettingsMarker.MarkImageSelected(LowGraphics);
				QualitySettingsMarker.MarkBorderSelected(LowGraphicsOutline);
			}
			else if(settings.GraphicsQuality == 1)
			{
				QualitySettingsMarker.MarkImageSelected(NormalGraphics);
				QualitySettingsMarker.MarkBorderSelected(NormalGraphicsOutline);
			}
			else
			{
				QualitySettingsMarker.MarkImageSelected(HighGraphics);
				QualitySettingsMarker.MarkBorderSelected(HighGraphicsOutline);
			}
		}
	}

	/// <summary>
	/// Exactly one of the two buttons is visible, following the cached login flag.
	/// </summary>
	void UpdateGoogleLoginButtons()
	{
		if(googlePlayGameServices.IsLogin())
		{
			SignInButton.SetActive(false);
			SignOutButton.SetActive(true);
		}
		else
		{
			SignInButton.SetActive(true);
			SignOutButton.SetActive(false);
		}
	}

	private void ApplyQualitySettings()
	{
		// The banner is hidden before the quality change is applied.
		Overtake_GameManager.GetInstance().AdsManager.HideBannerAd();
		Overtake_GameManager.GetInstance().ChangeQualitySettings(qualitySettings);
		QualitySettingsWaitMsg.text = "Quality settings has been applied.";
		OkWaitButton.SetActive(true);
		UpdateUI();
	}

	private void Start()
	{
		settings = Overtake_GameManager.GetInstance().Settings;
		googlePlayGameServices = Overtake_GameManager.GetInstance().GPGSMgr;
		UpdateUI();
		UpdateGoogleLoginButtons();

		CamHeightSlider.value = settings.CamHeight;
		CamHeightValue.text = settings.CamHeight.ToString();

		CamDistanceSlider.value = settings.CamDistance;
		CamDistanceValue.text = settings.CamDistance.ToString();

		CamMaxFOVSlider.value = settings.MaxFov;
		CamMaxFOVValue.text = settings.MaxFov.ToString();

		SteeringSensitivitySlider.value = settings.SteeringSensitivity;
		SteeringSensitivityValue.text = settings.SteeringSensitivity.ToString();
	}

	#region Public Methods
	//UI Control events
	public void StartApplyQualitySettings(int quality)
	{
		QualitySettingsWaitMsg.text = waitingMsg;
		OkWaitButton.SetActive(false);
		// Stored so the delayed call can read it; a second tap within two seconds overwrites it
		// and schedules another apply.
		qualitySettings = quality;
		// Invoke finds the method by its name string, so renaming ApplyQualitySettings breaks this
		// call without a compile error. The delay runs on scaled time, and the OK button stays
		// hidden until the apply finishes.
		Invoke("ApplyQualitySettings",2);
	}

	public void SteeringSensitivityChanged()
	{
		SteeringSensitivityValue.text = SteeringSensitivitySlider.value.ToString();
		settings.SteeringSensitivity = SteeringSensitivitySlider.value;
	}

	public void CamHeightChanged()
	{
		CamHeightValue.text = CamHeightSlider.value.ToString();
		settings.CamHeight = CamHeightSlider.value;
	}

	public void CamDistanceChanged()
	{
		CamDistanceValue.text = CamDistanceSlider.value.ToString();
		settings.CamDistance = CamDistanceSlider.value;
	}

	public void CamMaxFOVChanged()
	{
		CamMaxFOVValue.text = CamMaxFOVSlider.value.ToString();
		settings.MaxFov = CamMaxFOVSlider.value;
	}

	public void SignIn()
	{
		// The buttons refresh only after a successful sign-in; on failure they stay as they were.
		googlePlayGameServices.Authenticate
		(() =>
		{
			UpdateGoogleLoginButtons();
		});
	}

	public void SignOut()
	{
		// SignOut does nothing if the user is not signed in, but the buttons are refreshed either
		// way.
		googlePlayGameServices.SignOut();
		UpdateGoogleLoginButtons();
	}
	#endregion
}
