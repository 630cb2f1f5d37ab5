public enum ThreatRegion
{
    Front, Left, Right, LongRange, Merge
}

public enum GI_RaceCamera_CameraType
{
    Trigger
}
