using UnityEngine;

// The camera manager a race camera hands focus back to (GI_RaceCamera_Base.SurrenderFocus).
public abstract class GI_RaceCameraManager : MonoBehaviour
{
    public abstract void NextCamera();
}
