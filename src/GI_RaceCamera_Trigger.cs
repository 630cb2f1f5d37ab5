using UnityEngine;

#pragma warning disable 0219

/// <summary>
/// Trigger volume that queues its camera with the manager when a collider parented to the target
/// enters. It then ignores further entries until that target leaves or Expire is called. SetTarget,
/// SetCameraID and SetCameraManager must all be called first. HasExpired reports whether no entry
/// is currently held.
/// </summary>
public class GI_RaceCamera_Trigger : MonoBehaviour {
    private Transform Target;
    private int CameraID = -1;

    private GI_RaceCameraManager CameraManager;
    private Collider Triggerer;

    public void SetCameraID( int i ) {
        CameraID = i;
    }

    public int GetCameraID( int i ) {
        return CameraID;
    }

    public void SetCameraManager( GI_RaceCameraManager manager ) {
        CameraManager = manager;
    }

    public GI_RaceCameraManager GetCameraManager() {
        return this.CameraManager;
    }

    public void SetTarget( Transform go ) {
        Target = go;
    }

    public Transform GetTarget() {
        return this.Target;
    }

    public bool HasExpired() {
        return Triggerer == null;
    }

    public void Expire() {
        Triggerer = null;
    }

    private void OnTriggerEnter( Collider other ) {
        if( Target == null || CameraID == -1 || CameraManager == null || Triggerer != null ) {
            return;
        }

        // Only colliders whose direct parent is the target count, so colliders nested deeper in
        // the car's hierarchy are ignored.
        if( other.transform.parent != Target ) {
            return;
        }

        GI_RaceCamera_QueueEntry entry = new GI_RaceCamera_QueueEntry();
        entry.CameraType = GI_RaceCamera_CameraType.Trigger;
        entry.CameraIndex = CameraID;
        CameraManager.EnqueueCamera( entry );

        // Recording the collider blocks repeat queueing while the car stays inside.
        Triggerer = other;
    }

    private void OnTriggerExit( Collider other ) {
        if( Target == null || CameraID == -1 || CameraManager == null || Triggerer == null ) {
            return;
        }

        if( other.transform.parent != Target ) {
            return;
        }

        Triggerer = null;
    }
}
