using UnityEngine;

#pragma warning disable 0219

/// <summary>
/// Dolly camera that restarts from its scene pose each time it is enabled. It glides at Speed units
/// per second toward a point offset from the target in the target's local axes, and can optionally
/// face the target. Once within StopDistance it calls SurrenderFocus, which hands over to the next
/// camera only when FocusControl is set.
/// </summary>
public class GI_RaceCamera_DollyCam : GI_RaceCamera_Base {
    public bool LookAtTarget;
    public float Speed = 4;
    public float StopDistance = 3;
    public Vector3 TargetOffset = Vector3.zero;

    private Vector3 ResetPosition = Vector3.zero;
    private Quaternion ResetRotation = Quaternion.identity;

    protected override void Awake() {
        base.Awake();

        // Captured once so every enable restarts the move from the pose the camera had when it
        // first woke.
        ResetPosition = new Vector3( MyTransform.position.x, MyTransform.position.y, MyTransform.position.z );
        ResetRotation = new Quaternion( MyTransform.rotation.x, MyTransform.rotation.y, MyTransform.rotation.z, MyTransform.rotation.w );
    }

    protected override void OnEnable() {
        base.OnEnable();
        ResetCamera();
    }

    private void ResetCamera() {
        MyTransform.position = ResetPosition;
        MyTransform.rotation = ResetRotation;
    }

    private void LateUpdate() {
        if( Target == null ) {
            return;
        }

        Vector3 TargetTransformOffset = Target.TransformDirection( TargetOffset );
        Vector3 VectorToTarget = ( Target.position + TargetTransformOffset ) - MyTransform.position;
        float distanceFromTarget = VectorToTarget.magnitude;
        float lerpDistance = Speed * Time.deltaTime;

        // Clamping the step to the remaining distance stops overshoot. At Speed 4 and a 0.02 s
        // frame, the step is 0.08.
        if( lerpDistance > distanceFromTarget ) {
            lerpDistance = distanceFromTarget;
        }

        MyTransform.position += VectorToTarget.normalized * lerpDistance;

        if( distanceFromTarget < StopDistance ) {
            SurrenderFocus();
        }

        if( LookAtTarget ) {
            Quaternion cameraTransformRotation = new Quaternion();
            cameraTransformRotation.SetLookRotation( Target.position - MyTransform.position );
            MyTransform.rotation = cameraTransformRotation;
        }
    }
}
