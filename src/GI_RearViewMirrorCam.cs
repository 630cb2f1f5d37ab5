using UnityEngine;

#pragma warning disable 0219

/// <summary>
/// Rear-view mirror camera that follows a mount on the player car, draws a horizontally flipped
/// image and hides the car's own renderers while it renders. Awake applies the saved mirror quality
/// and Start mirrors the projection. SetActor finds the mount and collects the renderers under the
/// car's root, and Update copies the mount's pose. The pre-cull and post-render callbacks bracket
/// each render, and SetTrackConditions tunes bloom for the time of day and visibility.
/// </summary>
public class GI_RearViewMirrorCam : MonoBehaviour {
    private Transform CameraMount;
    private BloomAndLensFlares BloomScript;
    private Transform MyTransform;
    private Renderer[] Renderers;
    private Camera MyCamera;
    private GI_MirrorQuality MirrorQuality;

    private void Awake() {
        if( BloomScript == null ) {
            BloomScript = GetComponent<BloomAndLensFlares>();
        }

        MyTransform = transform;
        MyCamera = GetComponent<Camera>();

        if( MyCamera != null ) {
            // Quality is read from player prefs with Off as the default. Values other than Off,
            // Low and High leave the camera as configured.
            MirrorQuality = (GI_MirrorQuality)PlayerPrefs.GetInt( "Mirror Quality", (int)GI_MirrorQuality.Off );

            switch( MirrorQuality ) {
                case GI_MirrorQuality.Off:
                MyCamera.enabled = false;
                break;

                case GI_MirrorQuality.Low:
                MyCamera.renderingPath = RenderingPath.VertexLit;
                MyCamera.enabled = true;
                break;

                case GI_MirrorQuality.High:
                MyCamera.renderingPath = RenderingPath.Forward;
                MyCamera.enabled = true;
                break;
            }
        }
    }

    // Use this for initialization
    private void Start() {
        Matrix4x4 mat = GetComponent<Camera>().projectionMatrix;
        // Negating x mirrors the image left to right. This reverses triangle winding, which
        // OnPreCull and OnPostRender compensate for.
        mat *= Matrix4x4.Scale( new Vector3( -1, 1, 1 ) );
        GetComponent<Camera>().projectionMatrix = mat;
    }

    // Set the reference to the player car.
    public void SetActor( GameObject actor ) {
        // Need to locate the camera mount
        CameraMount = actor.transform.Find( "Camera Mount - Rear View Mirror" );

        if( CameraMount != null ) {
            Renderers = CameraMount.transform.root.gameObject.GetComponentsInChildren<Renderer>();
        }
    }

    public void RefreshRenderers() {
        if( CameraMount != null ) {
            // Call again after the car's hierarchy changes so the hidden renderers stay in step
            // with the car.
            Renderers = CameraMount.transform.root.gameObject.GetComponentsInChildren<Renderer>();
        }
    }

    private void Update() {
        // Set the position and rotation of the camera to that of its camera mount
        if( CameraMount != null ) {
            MyTransform.position = CameraMount.position;
            MyTransform.rotation = CameraMount.rotation;
        }
    }

    private void OnPreCull() {
        // Flips culling to match the mirrored projection and hides the car so it doesn't block the
        // mirror. OnPostRender undoes both, so other cameras draw normally.
        GL.SetRevertBackfacing( true );

        if( CameraMount && Renderers != null && Renderers.Length > 0 ) {
            for( int i = 0; i < Renderers.Length; i++ ) {
                Renderers[i].enabled = false;
            }
        }
    }

    private void OnPostRender() {
        GL.SetRevertBackfacing( false );

        if( CameraMount && Renderers != null && Renderers.Length > 0 ) {
            for( int i = 0; i < Renderers.Length; i++ ) {
                Renderers[i].enabled = true;
            }
        }
    }

    public void SetTrackConditions( GI_RaceTrackManager_TimeOfDay tOD, GI_RaceTrackManager_Visibility vis ) {
        // With quality Off the camera was disabled in Awake, so no bloom setup is done.
        if( MirrorQuality == GI_MirrorQuality.Off ) {
            return;
        }

        if( BloomScript == null ) {
            BloomScript = GetComponent<BloomAndLensFlares>();
        }

        // Clear daytime gets HDR bloom at low intensity and a 0.38 threshold. Any other
        // combination gets non-HDR bloom at intensity 10 with a higher 0.9 threshold.
        if( tOD == GI_RaceTrackManager_TimeOfDay.Day && vis == GI_RaceTrackManager_Visibility.Clear ) {
            if( BloomScript ) {
                if( !BloomScript.enabled ) {
                    BloomScript.enabled = true;
                }

                BloomScript.screenBlendMode = BloomScreenBlendMode.Add;
                BloomScript.hdr = HDRBloomMode.On;
                BloomScript.sepBlurSpread = 4.85f;
                BloomScript.useSrcAlphaAsMask = 0.38f;
                BloomScript.bloomIntensity = 0.78f;
                BloomScript.bloomThreshhold = 0.38f;
                BloomScript.bloomBlurIterations = 4;
                BloomScript.lensflares = false;
            }
        } else {
            if( BloomScript ) {
                if( !BloomScript.enabled ) {
                    BloomScript.enabled = true;
                }

                BloomScript.enabled = true;
                BloomScript.screenBlendMode = BloomScreenBlendMode.Add;
                BloomScript.hdr = HDRBloomMode.Off;
                BloomScript.sepBlurSpread = 0.7f;
                BloomScript.useSrcAlphaAsMask = 0.0f;
                BloomScript.bloomIntensity = 10.00f;
                BloomScript.bloomThreshhold = 0.9f;
                BloomScript.bloomBlurIterations = 5;
                BloomScript.lensflares = false;
            }
        }
    }
}
