/*
 * Declares shared enums for ad networks, banner sizes and video zone types, plus two camera
 * callback delegate types.
 */
using UnityEngine;
using System;

#region Enum definations
public enum AdNetworks
{
    AdMob, Chartboost, AdColony, UnityAds
}

public enum BannerSize
{
    SmartBanner, Banner
}

public enum ADCVideoZoneType
{
    None, Interstitial, V4VC
}
public delegate void CameraChangeCallback();
public delegate void CameraWaypointAnimatorCallback(int newWaypoint);
#endregion
