using System;
using UnityEngine;
using UnityEngine.Advertisements;

// Banner, interstitial and rewarded video ads, served by Unity Ads.
// Ads-free (Settings.IsAdsFree) stops the banner and the interstitial; rewarded videos stay.
[System.Serializable]
public class AdsManager
{
    public string GameId = "1234567";
    public bool TestMode = false;
    public string BannerPlacementId = "banner";
    public string InterstitialPlacementId = "video";
    public string VideoPlacementId = "rewardedVideo";

    // True once an interstitial has been shown since it was cached.
    public bool IsInterstitialAdShown { get; private set; }

    public void Init(GameObject gameObject)
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(GameId, TestMode);
        }
        CacheVideoAd();
    }

    public void InitBannerAd(string sceneName)
    {
        if (IsAdsFree())
        {
            HideBannerAd();
            return;
        }
        Advertisement.Banner.Show(BannerPlacementId);
        Settings().LastBannerAdNetwork = AdNetworks.UnityAds.ToString();
    }

    public void HideBannerAd()
    {
        Advertisement.Banner.Hide();
    }

    public void CacheInterstitialAd()
    {
        IsInterstitialAdShown = false;
        if (!IsAdsFree())
        {
            Advertisement.Load(InterstitialPlacementId);
        }
    }

    public bool IsInterstitialAdAvailable()
    {
        return !IsAdsFree() && Advertisement.IsReady(InterstitialPlacementId);
    }

    public void ShowInterstitialAd()
    {
        if (!IsInterstitialAdAvailable())
        {
            return;
        }
        IsInterstitialAdShown = true;
        Settings().LastInterstitialAdNetwork = AdNetworks.UnityAds.ToString();
        Advertisement.Show(InterstitialPlacementId, new ShowOptions());
    }

    public void CacheVideoAd()
    {
        Advertisement.Load(VideoPlacementId);
    }

    public bool IsVideoAdReady()
    {
        return Advertisement.IsReady(VideoPlacementId);
    }

    // finished(true) only when the video was watched to its end.
    public void ShowVideoAd(Action<bool> finished)
    {
        if (!IsVideoAdReady())
        {
            finished(false);
            return;
        }
        Settings().LastVideoAdNetwork = AdNetworks.UnityAds.ToString();
        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            CacheVideoAd();
            finished(result == ShowResult.Finished);
        };
        Advertisement.Show(VideoPlacementId, options);
    }

    private Overtake_Settings Settings()
    {
        return Overtake_GameManager.GetInstance().Settings;
    }

    private bool IsAdsFree()
    {
        return Settings().IsAdsFree;
    }
}
