/*
 * Serializable records for setting up race cameras. Each pairs a camera object with its name and a
 * target name. Cyclic entries add a minimum and maximum duration, and trigger entries add a
 * trigger object. A queue entry names one camera by its type and index.
 */
using UnityEngine;

#pragma warning disable 0219

[System.Serializable]
public class GI_RaceCamera_CyclicCamInfo {
    public GameObject Cam;
    public string CamName;
    public float MinDuration;
    public float MaxDuration;
    public string TargetName;
}

[System.Serializable]
public class GI_RaceCamera_TriggerCamInfo {
    public GameObject Cam;
    public string CamName;
    public GameObject Trigger;
    public string TargetName;
}

[System.Serializable]
public class GI_RaceCamera_StartingGridCamInfo {
    public GameObject Cam;
    public string CamName;
    public string TargetName;
}

[System.Serializable]
public class GI_RaceCamera_RaceCamInfo {
    public GameObject Cam;
    public string CamName;
    public string TargetName;
}

[System.Serializable]
public class GI_RaceCamera_QueueEntry {
    public GI_RaceCamera_CameraType CameraType;
    public int CameraIndex;
}
