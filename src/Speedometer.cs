/*
 * Turns the Drivetrain's speed and engine RPM into a dashboard: a text readout, two fill circles
 * and two needles. Each frame it converts speed to km/h, records any new top speed on the game
 * manager, and turns the needles relative to the rest rotations taken in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speedometer : MonoBehaviour
{
    Drivetrain driveTrain;

    //Text
    public Text SpeedValue;

    //Circle Bar
    public Image InnerCircle;

    //RPM
    public Image RpmCircle;

    //Speed Dial
    public Transform SpeedNeedle;
    Vector3 speedneedle_angles;
    Quaternion speedneedle_rot;

    //RPM Dial
    public Transform RPMNeedle;
    Vector3 rpm_angles;
    Quaternion rpm_rot;

    [HideInInspector]
    public float SpeedInKMh;

    public float RPMFactor=0.02f;

    public float SpeedFactor=0.825f;


    void Start()
    {
        driveTrain = this.GetComponent<Drivetrain>();

        speedneedle_angles = new Vector3(0, 0, 0);
        if (SpeedNeedle)
        {
            speedneedle_rot = SpeedNeedle.localRotation;
        }


        rpm_angles = new Vector3(0, 0, 0);
        if (RPMNeedle)
        {
            rpm_rot = RPMNeedle.localRotation;
        }

    }

    void Update()
    {
        // Multiplying by 3.6 converts metres per second to km/h.
        SpeedInKMh = driveTrain.velo * 3.6f;

        // The scale is 360 km/h, offset by 0.1, so the circle stays empty below 36 km/h and is 0.4
        // full at 180 km/h.
        InnerCircle.fillAmount = ((SpeedInKMh) / 360) - 0.10f;


        SpeedValue.text = (int)SpeedInKMh+" KM/h";

        if (SpeedInKMh > Overtake_GameManager.GetInstance().MaxSpeed)
        {
            Overtake_GameManager.GetInstance().MaxSpeed = SpeedInKMh;
        }


        if (SpeedNeedle)
        {
            // 0.6213712 converts km/h to mph before SpeedFactor scales it: 100 km/h gives about
            // 62.1 and a 51.3 degree turn.
            speedneedle_angles.y = (SpeedInKMh * 0.6213712f) * SpeedFactor;
            SpeedNeedle.localRotation = speedneedle_rot * Quaternion.Euler(speedneedle_angles);
        }

        if (RPMNeedle)
        {
            rpm_angles.y = driveTrain.rpm *RPMFactor;
            RPMNeedle.localRotation = rpm_rot * Quaternion.Euler(rpm_angles);
        }

        if (RpmCircle != null)
        {
            // At 4000 rpm the fill is 0.15, and the circle stays empty below 2800 rpm.
            RpmCircle.fillAmount = (driveTrain.rpm/8000) - 0.350f;
        }

    }
}
