using UnityEngine;

// A touch pedal on the screen; the track hands each pedal its GUITexture.
[System.Serializable]
public class GI_RaceDriverController_TouchButton
{
    public GUITexture texture;
}

// The player's driving controls: turns the pedals, the arrows or the tilt of the device into the
// inputs of the car's physics (its CarController), once per frame.
public class GI_RaceDriverController : MonoBehaviour
{
    public GI_RaceDriverController_TouchButton ThrottleButton = new GI_RaceDriverController_TouchButton();
    public GI_RaceDriverController_TouchButton BrakeButton = new GI_RaceDriverController_TouchButton();
    public GI_RaceDriverController_TouchButton HandBrakeButton = new GI_RaceDriverController_TouchButton();

    // Steering in sensitivity units (the settings' slider, 0..100) per unit of tilt.
    public float SteeringSensitivity = 90f;

    [HideInInspector]public TrackBuilder trackBulderRef;
    [HideInInspector]public bool AutoGas;
    [HideInInspector]public bool ArrowSteering;
    // Set by the arrow buttons, -SteeringSensitivity..SteeringSensitivity.
    [HideInInspector]public float ArrowSteeringValue;

    CarController carController;

    void Start()
    {
        carController = GetComponent<CarController>();

        // The race starts paused, with the control panel open for this car.
        Overtake_ControlOptions.Instance.Init(trackBulderRef, this);
    }

    void Update()
    {
        Touch[] touches = Input.touches;

        carController.throttle = (AutoGas || IsPressed(ThrottleButton, touches)) ? 1f : 0f;
        carController.brake = IsPressed(BrakeButton, touches) ? 1f : 0f;
        carController.handbrake = IsPressed(HandBrakeButton, touches) ? 1f : 0f;

        float steering;
        if (ArrowSteering)
        {
            steering = ArrowSteeringValue;
        }
        else
        {
            steering = Input.acceleration.x * SteeringSensitivity;
        }
        carController.steering = Mathf.Clamp(steering / 100f, -1f, 1f);
    }

    bool IsPressed(GI_RaceDriverController_TouchButton button, Touch[] touches)
    {
        for (int i = 0; i < touches.Length; i++)
        {
            if (button.texture.HitTest(touches[i].position))
            {
                return true;
            }
        }
        return false;
    }
}
