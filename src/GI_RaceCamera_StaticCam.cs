using UnityEngine;

#pragma warning disable 0219

/// <summary>
/// Fixed-position camera that turns each frame to look at its target, while TrackTarget is set and
/// a target exists.
/// </summary>
public class GI_RaceCamera_StaticCam : GI_RaceCamera_Base {
    public bool TrackTarget = true;

    // Update is called once per frame
    private void LateUpdate() {
        if( !Target ) {
            return;
        }

        if( TrackTarget ) {
            Quaternion cameraTransformRotation = new Quaternion();
            cameraTransformRotation.SetLookRotation( Target.position - MyTransform.position );
            MyTransform.rotation = cameraTransformRotation;
        }
    }
}
