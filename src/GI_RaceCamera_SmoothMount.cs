using UnityEngine;

#pragma warning disable 0219

/// <summary>
/// Camera pinned to its target's position whose rotation catches up smoothly. Update slerps toward
/// the target's rotation, while LateUpdate snaps the position after movement and adds a small
/// random offset while nitro is on.
/// </summary>
public class GI_RaceCamera_SmoothMount : GI_RaceCamera_Base {
    public float RotationalDamping = 15;
    public bool ResetOnEnable = true;

    public float ShakeYFactor = 0.001f;
    public float ShakeXFactor = -0.001f;

    // Use this for initialization
    private void Start() {
        if( Target != null ) {
            MyTransform.position = Target.position;
        }
    }

    protected override void OnEnable() {
        base.OnEnable();

        if( Target != null && ResetOnEnable ) {
            MyTransform.position = Target.position;
            MyTransform.rotation = Target.rotation;
        }
    }

    protected override void Update() {
        base.Update();

        if( Target != null ) {
            // The blend factor is per frame, e.g. 15 * 0.016 = 0.24 of the remaining turn at 60
            // fps. It lands exactly on the target rotation whenever it exceeds 1.
            MyTransform.rotation = Quaternion.Slerp( MyTransform.rotation, Target.rotation, RotationalDamping * Time.deltaTime );
        }
    }

    private void LateUpdate() {
        if( Target ) {
            MyTransform.position = Target.position;
        }

        if( IsNitroEnabled ) {
            float shakeX = Random.Range( ShakeYFactor, ShakeXFactor );
            float shakeY = Random.Range( ShakeYFactor, ShakeXFactor );

            MyTransform.position += new Vector3( shakeX, shakeY );
        }
    }
}
