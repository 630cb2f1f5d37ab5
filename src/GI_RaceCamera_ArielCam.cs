/*
 * Orbits a camera around its target. Each frame the angle grows by OrbitSpeed degrees per second,
 * the camera is swung that far about the world vertical through the target, and it then turns to
 * face the target.
 */
using UnityEngine;

#pragma warning disable 0219

public class GI_RaceCamera_ArielCam : GI_RaceCamera_Base {
    public float InitialAngle;
    public float OrbitSpeed;
    private float OrbitAngle;
    public Vector3 Offset = Vector3.zero;

    // Use this for initialization
    private void Start() {
        if( Target == null ) {
            Debug.Log( "Auto Orbit Camera Error: A Target Game Object must be assigned." );
        }
        OrbitAngle = InitialAngle;
    }

    // Update is called once per frame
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

        // Position is rebuilt from Target plus Offset before rotating, so OrbitAngle acts as an
        // absolute angle rather than a per-frame step.
        MyTransform.position = Target.position + Offset;
        MyTransform.RotateAround( Target.position, Vector3.up, OrbitAngle );
        Quaternion cameraTransformRotation = new Quaternion();
        cameraTransformRotation.SetLookRotation( Target.position - MyTransform.position );
        MyTransform.rotation = cameraTransformRotation;
    }
}
