/*
 * Shared behaviour for race cameras. Awake caches the transform and turns off the colour grading
 * effect below top graphics quality, and OnEnable clears the speed sampling. Update keeps an
 * assigned weather system above the camera, pushed ahead along its travel. Subclasses extend
 * Awake, OnEnable and Update and override Pause and SetTrackConditions. Once SetCameraManager has
 * been called, SurrenderFocus hands control to the manager's next camera.
 */
using UnityEngine;

#pragma warning disable 0219

public class GI_RaceCamera_Base : MonoBehaviour {
    public Transform Target;
    public bool IsCollisionShake;
    public bool IsNitroEnabled;
    public bool FocusControl;
    public bool ShowMirror;
    public bool ShowGauges;
    public bool ShowRaceStats;
    public float ShakeInterval = 0.2f;
    public bool TargetOverrideInRaceMode = true;

    protected Transform MyTransform;
    private GI_RaceCameraManager CameraManager;
    private BloomAndLensFlares BloomScript;
    private Tonemapping ToneMappingScript;
    private ColorCorrectionCurves ColorCurves;
    private Transform WeatherTransform;
    private Vector3 PrevPos = Vector3.zero;
    private float LookaheadLength;
    private float SpeedTimer;
    private float SpeedSampleFrequency = 0.25f;
    private Vector3 OffsetVector = Vector3.zero;
    private float ProjectionScale = 12;
    private Material FadeMaterial;

    public void SetCameraManager( GI_RaceCameraManager manager ) {
        CameraManager = manager;
    }

    public GI_RaceCameraManager GetCameraManager() {
        return this.CameraManager;
    }

    protected virtual void Awake() {
        MyTransform = transform;

        // Quality setting 2 is the only one that keeps AmplifyColorEffect enabled, and the
        // component may be absent.
        if( Overtake_GameManager.GetInstance().Settings.GraphicsQuality != 2 ) {
            AmplifyColorEffect AmplifyColorComponent = GetComponent<AmplifyColorEffect>();

            if( AmplifyColorComponent ) {
                AmplifyColorComponent.enabled = false;
            }
        }

        LookaheadLength = 0;
        PrevPos = MyTransform.position;
        SpeedTimer = 0;
        OffsetVector = Vector3.zero;
    }

    /// <summary>
    /// Reset on every activation so the first speed sample doesn't measure the jump from where the
    /// camera was last disabled.
    /// </summary>
    protected virtual void OnEnable() {
        LookaheadLength = 0;
        PrevPos = MyTransform.position;
        SpeedTimer = 0;
        OffsetVector = Vector3.zero;
    }

    public void SurrenderFocus() {
        if( FocusControl && CameraManager != null ) {
            CameraManager.NextCamera();
        }
    }

    public void SetWeatherSystem( Transform t ) {
        WeatherTransform = t;
    }

    protected virtual void Update() {
        if( !WeatherTransform ) {
            return;
        }

        SpeedTimer += Time.deltaTime;

        // Samples displacement about every 0.25 s; the lower bound on the frequency keeps 1 /
        // SpeedSampleFrequency from blowing up.
        if( SpeedTimer > SpeedSampleFrequency && SpeedSampleFrequency > .01f ) {
            OffsetVector = MyTransform.position - PrevPos;

            // Example: moving 2 units in one 0.25 s sample gives 2 * 4 * 12 = 96, so the weather
            // is pushed 96 units ahead along the direction of travel.
            LookaheadLength = OffsetVector.magnitude * ( 1 / SpeedSampleFrequency ) * ProjectionScale;
            PrevPos = MyTransform.position;
            SpeedTimer = 0;

            OffsetVector = OffsetVector.normalized * LookaheadLength;
        }

        WeatherTransform.position = new Vector3( MyTransform.position.x, MyTransform.position.y + 17, MyTransform.position.z ) + OffsetVector;
    }

    public virtual void Pause( bool pause ) { }

    private void OnPostRender() { }

    public virtual void SetTrackConditions( GI_RaceTrackManager_TimeOfDay tOD, GI_RaceTrackManager_Visibility vis, GI_RaceTrackManager_Weather weather, Transform weatherSystem ) { }
}
