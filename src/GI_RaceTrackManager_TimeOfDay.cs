public enum GI_RaceTrackManager_TimeOfDay
{
    Day, Night
}

public enum GI_RaceTrackManager_Visibility
{
    Clear, LightFog
}

public enum GI_RaceTrackManager_Weather
{
    Dry, Wet
}
