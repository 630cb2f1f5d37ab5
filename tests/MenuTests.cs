using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    static readonly string[][] SocialLinks =
    {
        new[] { "OpenGameFacebookPage", "LikeUs", "Liked" },
        new[] { "OpenCompanyTwitterPage", "FollowUs", "Following" },
        new[] { "OpenCompanyGooglePlusPage", "PlusUs", "Plused" },
        new[] { "OpenCompanyYoutubeChannel", "Subscribe", "Subscribed" },
        new[] { "OpenCompanyFacebookPage", "VisitUs", "Visited" }
    };

    static string TextOf(string name)
    {
        return Host.Find(name).GetComponent<Text>().text;
    }

    static bool Active(string name)
    {
        try
        {
            return Host.Find(name) != null;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    static bool Open(string menu)
    {
        return Host.Find(menu).GetComponent<Menu>().IsOpen;
    }

    static string Printed(Action run)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    static int Interstitials(string printed)
    {
        return printed.Split("showing ad 'video'").Length - 1;
    }

    static void RaceToScoreCard()
    {
        Do("TrackUIEventManager.SelectTrack 0", "CustomizationUIEventManager.StartRacing",
           "Overtake_ControlOptions.StartRacing", "300", "TrackBuilder.EndRace", "600");
        Assert.Equal("RaceResult", Application.loadedLevelName);
    }

    static void BuyPaid(string handler)
    {
        UnityPurchasing.Pays = true;
        try
        {
            Do(handler);
        }
        finally
        {
            UnityPurchasing.Pays = false;
        }
    }

    [Fact]
    public void StartUpShowsTheMainMenuWithQualityFromMemory()
    {
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Game.Settings.RunCount);
        int expected = SystemInfo.systemMemorySize > 1024 ? 1 : 0;
        Assert.Equal(expected, Game.Settings.GraphicsQuality);
        Assert.Equal(expected, QualitySettings.GetQualityLevel());
        Assert.Contains("CreditValue: 1000", Host.Screen());
    }

    [Fact]
    public void PanelsOpenAndCloseAndEscapeAsksBeforeExit()
    {
        Do("MenuManager.ShowMenu TracksPanel");
        Assert.True(Open("TracksPanel"));
        Assert.False(Open("MainMenuPanel"));
        Do("MenuManager.ShowHideMenu TracksPanel");
        Assert.False(Open("TracksPanel"));
        Do("MenuManager.ShowHideMenu StorePanel");
        Assert.True(Open("StorePanel"));
        Do("key Escape down");
        Assert.True(Open("ExitConfirmationPanel"));
        Assert.False(Open("StorePanel"));
        Assert.False(Engine.QuitRequested);
        Do("MenuManager.ExitGame");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void EachSocialLinkGivesCreditOnceAndStaysDone()
    {
        Do("MenuManager.OpenRateUsLink", "MenuManager.ShowMenu FreeCreditPanel");
        float credit = Game.Profile.Credit;
        foreach (string[] link in SocialLinks)
        {
            Assert.True(Active(link[1]) && !Active(link[2]), link[0]);
            Do("FreeCreditUIManager." + link[0]);
            credit += 1000;
            Assert.Equal(credit, Game.Profile.Credit);
            Assert.True(!Active(link[1]) && Active(link[2]), link[0]);
        }
        Assert.Equal("You have received credit : $ 1000", TextOf("CreditText"));
        Overtake_Links links = Game.Links;
        Assert.Equal(new[] { links.GoogleAppStore, links.GameFacebookPage, links.Twitter, links.GooglePlus, links.YoutubeChannel, links.CompanyFacebookPage },
                     Engine.OpenedUrls);

        Restart();
        Do("MenuManager.ShowMenu FreeCreditPanel");
        Assert.Equal(credit, Game.Profile.Credit);
        foreach (string[] link in SocialLinks)
            Assert.True(!Active(link[1]) && Active(link[2]), link[0]);
    }

    [Fact]
    public void PickedTrackIsRaced()
    {
        Do("MenuManager.ShowMenu TracksPanel", "TrackUIEventManager.SelectTrack 1");
        Assert.Equal("CarSelection", Application.loadedLevelName);
        Assert.Equal(1, Game.SelectedTrackIndex);
        Do("CustomizationUIEventManager.StartRacing");
        Assert.Equal("Desert", Application.loadedLevelName);
    }

    [Fact]
    public void TrackUnlocksForCreditOnlyWhenThereIsEnough()
    {
        Do("MenuManager.ShowMenu TracksPanel", "TrackUIEventManager.SetTrackForUnlock 1");
        Assert.True(Active("BuyCreditButton") && !Active("UnlockButton"));
        Assert.Equal("5000", TextOf("RequiredCreditValue"));
        Assert.Equal("1000", TextOf("YourCreditValue"));
        Do("TrackUIEventManager.UnlockSelectedTrack");
        Assert.Equal(1000, Game.Profile.Credit);
        Assert.True(Game.Tracks[1].IsLocked);

        Game.Profile.Credit = 7000;
        Do("TrackUIEventManager.SetTrackForUnlock 1");
        Assert.True(!Active("BuyCreditButton") && Active("UnlockButton"));
        Do("TrackUIEventManager.UnlockSelectedTrack");
        Assert.Equal(2000, Game.Profile.Credit);
        Assert.False(Game.Tracks[1].IsLocked);
        Assert.True(Active("DesertUnlocked") && !Active("DesertLocked"));

        Restart();
        Assert.Equal(2000, Game.Profile.Credit);
        Assert.False(Game.Tracks[1].IsLocked);
    }

    [Fact]
    public void CarIsChosenPaintedPoweredAndPaidForAndStaysSelected()
    {
        string[] choose = { "CustomizationUIEventManager.SelectNextCar", "set RedColorSlider 0.3",
                            "CustomizationUIEventManager.SelectBodyColor", "CustomizationUIEventManager.SelectEnginePower 1" };
        Do("TrackUIEventManager.SelectTrack 0");
        Do(choose);
        Assert.Equal("8000", TextOf("CARRequiredCR"));
        Assert.Equal("2000", TextOf("CustomizationRequiredCR"));
        Do("CustomizationUIEventManager.StartRacing");
        Assert.True(Active("NotEnoughCreditStatePanel") && !Active("ConfirmationStatePanel"));
        Do("CustomizationUIEventManager.ResetCarAndCustomiztion");
        Assert.Equal(0, Game.SelectedCarIndex);
        Assert.Equal(1f, Game.Cars[1].BodyColor.SelectedRedColor);
        Assert.Equal("0", TextOf("CARRequiredCR"));
        Assert.Equal("0", TextOf("CustomizationRequiredCR"));

        Game.Profile.Credit = 12000;
        Do(choose);
        Do("CustomizationUIEventManager.StartRacing");
        Assert.True(Active("ConfirmationStatePanel") && !Active("NotEnoughCreditStatePanel"));
        Assert.Equal("8000", TextOf("ConfirmationStateCARCR"));
        Assert.Equal("2000", TextOf("ConfirmationStateCusCR"));
        Do("CustomizationUIEventManager.OkConfirmation");
        Assert.Equal(2000, Game.Profile.Credit);
        Assert.Contains(1, Game.Profile.UnlockedCars);
        Assert.Equal(0.3f, Game.Profile.SelectedCarBodyRedColor[1]);
        Assert.Equal(1, Game.Profile.SelectedCarEngineIndex[1]);
        Assert.Equal("Highway", Application.loadedLevelName);
        Assert.Equal(380f, Host.Find("PlayerCar1(Clone)").GetComponent<Drivetrain>().maxPower);

        Do("Overtake_ControlOptions.StartRacing", "TrackBuilder.EndRace");
        Restart();
        Assert.Equal(1, Game.SelectedCarIndex);
        Assert.Equal(0.3f, Game.Cars[1].BodyColor.SelectedRedColor);
        Assert.Equal(1, Game.Cars[1].SelectedEngineAddOn);
    }

    [Fact]
    public void InAppPurchaseIsDeclinedUnlessTheStorePays()
    {
        Func<string> state = () => string.Join(",", Game.Profile.Credit, Game.Profile.IsAllTracksUnlocked, Game.Profile.IsAllCarsUnlocked,
            Game.Profile.IsSuperOfferConsumed, Game.Profile.IsUnlimitedNitroEnable, Game.Settings.IsAdsFree);
        string before = state();
        Do("MenuManager.ShowMenu StorePanel");
        foreach (string buy in new[] { "BuySuperOffer", "BuyAllTracks", "BuyAllCars", "BuyAdsFree", "BuyCreditPlus", "BuyCrditValue" })
        {
            Do("StoreUIManager." + buy);
            Assert.Equal("Sorry, an error has occured: PaymentDeclined", TextOf("Msg"));
        }
        Do("TrackUIEventManager.SelectTrack 0", "CustomizationUIEventManager.BuyNitro",
           "CustomizationUIEventManager.BuyAllCars", "CustomizationUIEventManager.BuyCreditPlus");
        Assert.Equal(before, state());

        Do("CustomizationUIEventManager.LoadMainMenu", "MenuManager.ShowMenu StorePanel");
        BuyPaid("StoreUIManager.BuyAllTracks");
        Assert.Equal("Thank you for your purchase!", TextOf("Msg"));
        Assert.True(Active("AllTracksOfferAvailed") && !Active("BuyAllTracksButton"));
        Restart();
        Assert.True(Game.Profile.IsAllTracksUnlocked);
        Assert.False(Game.Tracks[1].IsLocked);
        Assert.Equal(51000, Game.Profile.Credit);
    }

    [Fact]
    public void RewardedVideoGivesCreditOnlyWhenWatched()
    {
        Do("MenuManager.ShowMenu FreeCreditPanel", "FreeCreditUIManager.PlayVideoAd");
        Assert.Equal(1500, Game.Profile.Credit);
        Assert.Equal("You have received credit : $ 500", TextOf("CreditText"));
        Advertisement.NextShowResult = ShowResult.Skipped;
        try
        {
            Do("FreeCreditUIManager.PlayVideoAd");
        }
        finally
        {
            Advertisement.NextShowResult = ShowResult.Finished;
        }
        Assert.Equal(1500, Game.Profile.Credit);
        Assert.Equal("Sorry, something happened. Please try again later.", TextOf("CreditText"));
    }

    [Fact]
    public void AdsFreeKeepsBannersAndInterstitialsAway()
    {
        Assert.Contains("banner 'banner' shown", Printed(Restart));
        Do("MenuManager.ShowMenu StorePanel");
        Assert.Contains("banner hidden", Printed(() => BuyPaid("StoreUIManager.BuyAdsFree")));
        Assert.True(Game.Settings.IsAdsFree);

        string printed = Printed(() =>
        {
            Restart();
            RaceToScoreCard();
        });
        Assert.True(Game.Settings.RunCount > 1);
        Assert.DoesNotContain("banner 'banner' shown", printed);
        Assert.Equal(0, Interstitials(printed));
    }

    [Fact]
    public void GraphicsQualityIsAppliedAfterTheWaitAndSaved()
    {
        int before = QualitySettings.GetQualityLevel();
        Do("MenuManager.ShowMenu SettingsPanel", "SettingsUIManager.StartApplyQualitySettings 2");
        Assert.Equal("We are applying selected Quality Settings...", TextOf("QualitySettingsWaitMsg"));
        Assert.False(Active("OkWaitButton"));
        Assert.Equal(before, QualitySettings.GetQualityLevel());
        Do("120");
        Assert.Equal("Quality settings has been applied.", TextOf("QualitySettingsWaitMsg"));
        Assert.True(Active("OkWaitButton"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());

        Restart();
        Assert.Equal(2, Game.Settings.GraphicsQuality);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Do("MenuManager.ChangeQualitySettings 0");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0, Game.Settings.GraphicsQuality);
    }

    [Fact]
    public void SteeringSensitivitySliderSetsTheSettingUsedAtCarSelection()
    {
        Do("MenuManager.ShowMenu SettingsPanel", "set SteeringSensitivitySlider 55", "SettingsUIManager.SteeringSensitivityChanged");
        Assert.Equal(55f, Game.Settings.SteeringSensitivity);
        Assert.Equal("55", TextOf("SteeringSensitivityValue"));
        Do("TrackUIEventManager.SelectTrack 0");
        Assert.Equal("55", TextOf("SteeringSensitivityValue"));
    }

    [Fact]
    public void CameraSlidersSetTheCameraSettings()
    {
        Do("MenuManager.ShowMenu SettingsPanel",
           "set CamHeightSlider 2.5", "SettingsUIManager.CamHeightChanged",
           "set CamDistanceSlider 7", "SettingsUIManager.CamDistanceChanged",
           "set CamMaxFOVSlider 100", "SettingsUIManager.CamMaxFOVChanged");
        Assert.Equal(2.5f, Game.Settings.CamHeight);
        Assert.Equal(7f, Game.Settings.CamDistance);
        Assert.Equal(100f, Game.Settings.MaxFov);
        Assert.Equal("2.5", TextOf("CamHeightValue"));
        Assert.Equal("7", TextOf("CamDistanceValue"));
        Assert.Equal("100", TextOf("CamMaxFOVValue"));
    }

    [Fact]
    public void PlayGamesSignsOutAndInAndShowsWhatTheRaceReported()
    {
        Do("MenuManager.ShowMenu SettingsPanel", "SettingsUIManager.SignOut");
        Assert.True(Active("SignInButton") && !Active("SignOutButton"));
        RaceToScoreCard();
        Assert.Empty(Social.ReportedScores);
        Assert.Empty(Social.ReportedProgress);

        // Signed out as the race starts, signed in during it: its achievements still unlock.
        Do("ScoreCardUIManager.BackToMainMenu", "TrackUIEventManager.SelectTrack 0", "CustomizationUIEventManager.StartRacing",
           "Overtake_ControlOptions.StartRacing");
        Game.GPGSMgr.Authenticate(null);
        Do("300");
        Assert.Contains("ACH_SPEED_0", Social.ReportedProgress.Keys);
        Do("TrackBuilder.MainMenu", "MenuManager.ShowMenu SettingsPanel", "SettingsUIManager.SignOut", "SettingsUIManager.SignIn");
        Assert.True(!Active("SignInButton") && Active("SignOutButton"));

        RaceToScoreCard();
        Do("ScoreCardUIManager.BackToMainMenu");
        Assert.Contains("[leaderboards] LEADERBOARD_ID_XP " + (long)Game.Profile.XP, Printed(() => Do("MenuManager.ShowLeaderboards")));
        Assert.Contains("[achievements] ACH_", Printed(() => Do("MenuManager.ShowAchievements")));
    }

    [Fact]
    public void ScoreCardShowsTheRaceTiersAndLeaderboardsAndOneInterstitialAfterTheFirstRun()
    {
        Assert.Equal(0, Interstitials(Printed(RaceToScoreCard)));
        Overtake_Profile p = Game.Profile;
        AchievementsManager a = Game.Achievements;
        Assert.True(p.XP > 0);
        Assert.Equal(p.XP.ToString("0"), TextOf("XPEarned"));
        Assert.Equal(p.TotalDistance.ToString("0.## KM"), TextOf("DistanceEarned"));
        Assert.Equal(p.TotalOvertakes.ToString("0"), TextOf("OvertakesEarned"));
        Assert.Equal(p.MaxSpeed.ToString("0 KM/h"), TextOf("MaxSpeed"));
        Action<string, Overtake_Achievement, Func<Overtake_Achievement, Overtake_Achievement>> tiers = (kind, current, next) =>
        {
            Assert.Equal(current.Name + "(" + current.RequiredPoints.ToString("##") + ")", TextOf(kind + "Current"));
            Assert.Equal(next(current).Name + " (" + next(current).RequiredPoints.ToString("##") + ")", TextOf(kind + "Next"));
        };
        tiers("XP", a.GetCurrentXPAchievement(p.XP), a.GetNextXPAchievement);
        tiers("Distance", a.GetCurrentDistanceAchievement(p.TotalDistance), a.GetNextDistanceAchievement);
        tiers("Overtakes", a.GetCurrentOvertakesAchievement(p.TotalOvertakes), a.GetNextOvertakesAchievement);
        tiers("Speed", a.GetCurrentSpeedAchievement(p.MaxSpeed), a.GetNextSpeedAchievement);
        Assert.Equal((long)p.XP, Social.ReportedScores["LEADERBOARD_ID_XP"]);
        Assert.Equal((long)p.TotalDistance, Social.ReportedScores["LEADERBOARD_ID_DISTANCE"]);
        Assert.Equal((long)p.TotalOvertakes, Social.ReportedScores["LEADERBOARD_ID_OVERTAKES"]);
        Assert.Equal((long)p.MaxSpeed, Social.ReportedScores["LEADERBOARD_ID_SPEED"]);

        Restart();
        Assert.Equal(2, Game.Settings.RunCount);
        Assert.Equal(1, Interstitials(Printed(() =>
        {
            RaceToScoreCard();
            Do("600");
        })));
        float credit = Game.Profile.Credit;
        Do("ScoreCardUIManager.FreeCredit");
        Assert.Equal(credit + 500, Game.Profile.Credit);
    }
}
