using UnityEngine;
using UnityEngine.UI;

public class Overtake_ControlOptions : MonoBehaviour
{

    public GameObject ControlsOptionsPanel;
    public GameObject ArrowsPanel;
    public GameObject GasPedal;
    public Slider SteeringSensitivitySlider;
    public Text SteeringSensitivityValue;
    public MarkSelected AutoGasMarker;
    public Image Yes;
    public Outline YesOutline;
    public Image No;
    public Outline NoOutline;
    public MarkSelected SteeringMarker;
    public Image Tilt;
    public Outline TiltOutline;
    public Image Arrows;
    public Outline ArrowsOutline;

    [HideInInspector]public static Overtake_ControlOptions Instance;

    TrackBuilder trackRef;
    GI_RaceDriverController controller;
    Overtake_Settings settings;

    void Awake()
    {
        Instance = this;
    }

    public void Init(TrackBuilder refTrack, GI_RaceDriverController playerController) {
        Time.timeScale = 0;
        trackRef = refTrack;
        controller = playerController;
        controller.AutoGas = true;

        settings = Overtake_GameManager.GetInstance().Settings;

        ControlsOptionsPanel.SetActive(true);
        ArrowsPanel.SetActive(false);

        SteeringSensitivitySlider.value = settings.SteeringSensitivity;
        SteeringSensitivityValue.text = settings.SteeringSensitivity.ToString ("#.##");

        SteeringMarker.MarkImageSelected(Tilt);
        SteeringMarker.MarkBorderSelected(TiltOutline);

        AutoGasMarker.MarkImageSelected(Yes);
        AutoGasMarker.MarkBorderSelected(YesOutline);
    }

    public void SterringThroughArrows() {
        ArrowsPanel.SetActive(true);
        controller.ArrowSteering = true;
        SteeringMarker.MarkImageSelected(Arrows);
        SteeringMarker.MarkBorderSelected(ArrowsOutline);
    }

    public void SteeringThroughTilt() {
        ArrowsPanel.SetActive(false);
        controller.ArrowSteering = false;
        SteeringMarker.MarkImageSelected(Tilt);
        SteeringMarker.MarkBorderSelected(TiltOutline);
    }

    public void SteeringSensitivityChanged () {
        SteeringSensitivityValue.text = SteeringSensitivitySlider.value.ToString ("#.##");
        settings.SteeringSensitivity = SteeringSensitivitySlider.value;
    }

    public void AutoGas_Yes() {
        controller.AutoGas = true;
        GasPedal.SetActive(false);
        AutoGasMarker.MarkImageSelected(Yes);
        AutoGasMarker.MarkBorderSelected(YesOutline);
    }

    public void AutoGas_No() {
        controller.AutoGas = false;
        GasPedal.SetActive(true);
        AutoGasMarker.MarkImageSelected(No);
        AutoGasMarker.MarkBorderSelected(NoOutline);
    }
    public void StartRacing() {
        settings.SteeringSensitivity = SteeringSensitivitySlider.value;
        controller.SteeringSensitivity = settings.SteeringSensitivity;
        settings.Save();
        ControlsOptionsPanel.SetActive(false);
        Time.timeScale = 1;
    }

    public void LeftArrowIsDown() {
        controller.ArrowSteeringValue = Mathf.Lerp (controller.ArrowSteeringValue, -1 * settings.SteeringSensitivity, Time.deltaTime * 10);
    }

    public void LeftArrowIsUp() {
        controller.ArrowSteeringValue = 0;
    }

    public void RightArrowIsDown() {
        controller.ArrowSteeringValue = Mathf.Lerp (controller.ArrowSteeringValue, settings.SteeringSensitivity, Time.deltaTime * 10);
    }

    public void RightArrowIsUp() {
        controller.ArrowSteeringValue = 0;
    }
}
