/*
 * Orbits a camera behind its target at a height that rises when anything other than the target's
 * own colliders overlaps the camera's trigger, then falls back. The offset is set in the target's
 * local space and swung about the world vertical as the angle advances. Height blends over 300
 * FixedUpdate ticks counted in HeightTimer, and TriggerClear chooses the direction of the blend.
 */
using UnityEngine;

#pragma warning disable 0219

public class GI_RaceCamera_CarOrbit : GI_RaceCamera_Base {
    public float InitialAngle;
    public float OrbitSpeed;
    public float Offset = 3.73f;
    public float Height = 2.03f;
    public float CarCollisionHeight = 4;

    private float OrbitAngle;
    private float HeightTimer;
    private bool TriggerClear = true;

    // Use this for initialization
    private void Start() {
        OrbitAngle = InitialAngle;
        // Starting at 300 puts the blend at its end, so the camera begins at plain Height.
        HeightTimer = 300;

        if( Target == null ) {
            Debug.Log( "Auto Orbit Camera Error: A Target Game Object must be assigned." );
        }
    }

    private void LateUpdate() {
        if( Target == null ) {
            return;
        }

        OrbitAngle += OrbitSpeed * Time.deltaTime;

        if( OrbitAngle > 360 ) {
            OrbitAngle -= 360;
        } else if( OrbitAngle < 0 ) {
            OrbitAngle += 360;
        }

        float height;

        if( TriggerClear ) {
            height = Mathf.Lerp( Height + CarCollisionHeight, Height, Mathf.Clamp01( HeightTimer / 300f ) );
        } else {
            // Rising blend. With the defaults, 150 ticks in gives 2.03 + 4 * 0.5 = 4.03.
            height = Mathf.Lerp( Height, Height + CarCollisionHeight, Mathf.Clamp01( HeightTimer / 300f ) );
        }

        Vector3 offsetVector = Target.TransformDirection( new Vector3( 0, height, -Offset ) );

        MyTransform.position = Target.position + offsetVector;
        MyTransform.RotateAround( Target.position, Vector3.up, OrbitAngle );

        Quaternion cameraTransformRotation = new Quaternion();
        cameraTransformRotation.SetLookRotation( Target.position - MyTransform.position );
        MyTransform.rotation = cameraTransformRotation;
    }

    private void FixedUpdate() {
        HeightTimer++;

        // A raise lasts 300 ticks even if the overlap persists; the camera then lowers, and the
        // next OnTriggerStay raises it again.
        if( HeightTimer > 300 && !TriggerClear ) {
            TriggerClear = true;
            HeightTimer = 0;
        }
    }

    private void OnTriggerStay( Collider other ) {
        if( other.transform.parent == Target ) {
            return;
        }

        if( TriggerClear ) {
            TriggerClear = false;
            HeightTimer = 0;
        }
    }
}
