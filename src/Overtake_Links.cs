/*
 * A serializable group of link strings for app stores, social pages and a video channel, with no
 * behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class Overtake_Links
{
    public string GoogleAppStore;
    public string AppleAppStore;
    public string GameFacebookPage;
    public string CompanyFacebookPage;
    public string GooglePlus;
    public string YoutubeChannel;
    public string Twitter;
}
