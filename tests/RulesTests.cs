using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "overtake-tests", Guid.NewGuid().ToString("N")) + "/";

    public void Dispose()
    {
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
    }

    static string Fields(object o)
    {
        return string.Join("\n", o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f =>
        {
            object v = f.GetValue(o);
            return f.Name + "=" + (v is IEnumerable list && !(v is string) ? string.Join(",", list.Cast<object>()) : v);
        }));
    }

    static Overtake_Profile Profile(string filePath)
    {
        return new Overtake_Profile
        {
            filePath = filePath,
            UnlockedCars = new List<int>(),
            SelectedCarBodyRedColor = new List<float>(),
            SelectedCarBodyGreenColor = new List<float>(),
            SelectedCarBodyBlueColor = new List<float>(),
            SelectedCarGlassColorIndex = new List<int>(),
            SelectedCarEngineIndex = new List<int>(),
            UnlockedTracks = new List<int>()
        };
    }

    [Fact]
    public void ProfileUnlockChecks()
    {
        Overtake_Profile p = Profile(folder);
        p.UnlockedTracks.Add(0);
        p.UnlockedCars.Add(1);
        p.SelectedCarBodyRedColor.AddRange(new[] { 1f, 0.3f });
        p.SelectedCarBodyGreenColor.AddRange(new[] { 1f, 0.5f });
        p.SelectedCarBodyBlueColor.AddRange(new[] { 1f, 0.7f });
        p.SelectedCarEngineIndex.AddRange(new[] { 0, 2 });
        p.AvailableNitro = 0;

        Assert.True(p.IsTrackUnlocked(0));
        Assert.False(p.IsTrackUnlocked(1));
        Assert.True(p.IsCarUnlocked(1));
        Assert.False(p.IsCarUnlocked(0));
        Assert.False(p.IsNitroAvailable());
        p.IsAllTracksUnlocked = p.IsAllCarsUnlocked = true;
        Assert.True(p.IsTrackUnlocked(1));
        Assert.True(p.IsCarUnlocked(0));
        p.AvailableNitro = 1;
        Assert.True(p.IsNitroAvailable());
        p.AvailableNitro = 0;
        p.IsUnlimitedNitroEnable = true;
        Assert.True(p.IsNitroAvailable());

        Assert.True(p.IsCarBodyColorUnlocked(1, new Overtake_CarBodyColor { SelectedRedColor = 0.3f, SelectedGreenColor = 0.5f, SelectedBlueColor = 0.7f }));
        Assert.False(p.IsCarBodyColorUnlocked(1, new Overtake_CarBodyColor { SelectedRedColor = 0.3f, SelectedGreenColor = 0.5f, SelectedBlueColor = 0.8f }));
        Assert.False(p.IsCarBodyColorUnlocked(2, new Overtake_CarBodyColor()));
        Assert.True(p.IsCarEngineAddOnUnlocked(1, 2));
        Assert.False(p.IsCarEngineAddOnUnlocked(1, 0));
        Assert.False(p.IsCarEngineAddOnUnlocked(2, 0));
    }

    /// <summary>Every field of the profile and settings files reads back as it was saved.</summary>
    [Fact]
    public void ProfileAndSettingsFilesReadBackWhatWasSaved()
    {
        Overtake_Profile profile = Profile(folder);
        profile.PlayerName = "Ana";
        profile.Credit = 1234.5f; profile.XP = 678.25f; profile.TotalDistance = 12.75f; profile.TotalTime = 345.5f;
        profile.TotalOvertakes = 17; profile.MaxSpeed = 251.5f; profile.SelectedCarIndex = 2; profile.AvailableNitro = 4;
        profile.IsAllTracksUnlocked = profile.IsSuperOfferConsumed = true;
        profile.UnlockedCars.AddRange(new[] { 0, 2 });
        profile.UnlockedTracks.AddRange(new[] { 0, 1 });
        profile.SelectedCarBodyRedColor.AddRange(new[] { 1f, 0.3f, 0.5f });
        profile.SelectedCarBodyGreenColor.AddRange(new[] { 0.25f, 1f, 0f });
        profile.SelectedCarBodyBlueColor.AddRange(new[] { 0.75f, 0.1f, 1f });
        profile.SelectedCarGlassColorIndex.AddRange(new[] { 2, 0, 1 });
        profile.SelectedCarEngineIndex.AddRange(new[] { 0, 2, 1 });
        Overtake_Settings settings = new Overtake_Settings
        {
            filePath = folder, RunCount = 3, SteeringSensitivity = 55, SoundVolume = 0.5f, GraphicsQuality = 2, IsAdsFree = true,
            LastBannerAdNetwork = "UnityAds", LastInterstitialAdNetwork = "AdMob", LastVideoAdNetwork = "AdColony",
            IsLikedUs = true, IsPlusUs = true, IsVisitedUs = true
        };

        Assert.True(profile.Save() && settings.Save());
        Assert.DoesNotContain("1234.5", string.Concat(Directory.GetFiles(folder).Select(File.ReadAllText)));
        Overtake_Profile profileRead = Profile(folder);
        Overtake_Settings settingsRead = new Overtake_Settings { filePath = folder };
        Assert.True(profileRead.Load() && settingsRead.Load());
        Assert.Equal(Fields(profile), Fields(profileRead));
        Assert.Equal(Fields(settings), Fields(settingsRead));
    }

    /// <summary>Current and next tier of each kind at the edges: none, below the first, on a tier, between, past the last.</summary>
    [Fact]
    public void AchievementTiersAtTheEdges()
    {
        Func<List<Overtake_Achievement>> tiers = () => new List<Overtake_Achievement>
        {
            new Overtake_Achievement { Name = "Bronze", RequiredPoints = 100 },
            new Overtake_Achievement { Name = "Silver", RequiredPoints = 1000 },
            new Overtake_Achievement { Name = "Gold", RequiredPoints = 10000 }
        };
        Overtake_Achievement rookie = new Overtake_Achievement { Name = "Rookie" };
        AchievementsManager m = new AchievementsManager
        {
            DefaultAchievement = rookie, XPAchievements = tiers(), DistanceAchievements = tiers(),
            OvertakesAchievements = tiers(), SpeedAchievements = tiers()
        };
        var kinds = new (List<Overtake_Achievement> t, Func<float, Overtake_Achievement> current, Func<Overtake_Achievement, Overtake_Achievement> next)[]
        {
            (m.XPAchievements, m.GetCurrentXPAchievement, m.GetNextXPAchievement),
            (m.DistanceAchievements, m.GetCurrentDistanceAchievement, m.GetNextDistanceAchievement),
            (m.OvertakesAchievements, m.GetCurrentOvertakesAchievement, m.GetNextOvertakesAchievement),
            (m.SpeedAchievements, m.GetCurrentSpeedAchievement, m.GetNextSpeedAchievement)
        };
        foreach (var (t, current, next) in kinds)
        {
            Assert.Same(rookie, current(0));
            Assert.Same(rookie, current(50));
            Assert.Same(t[0], current(100));
            Assert.Same(t[0], current(999.5f));
            Assert.Same(t[1], current(1000));
            Assert.Same(t[2], current(10000));
            Assert.Same(t[2], current(50000));
            Assert.Same(t[0], next(rookie));
            Assert.Same(t[2], next(t[1]));
            Assert.Same(t[2], next(t[2]));
        }
    }

    [Fact]
    public void UniqueRandomNumbersDoNotRepeatUntilCleared()
    {
        UnityEngine.Random.InitState(7);
        UniqueRandomNumber numbers = new UniqueRandomNumber { min = 0, max = 5 };
        for (int round = 0; round < 2; round++)
        {
            int[] drawn = Enumerable.Range(0, 5).Select(_ => numbers.GenerateNexNumber()).ToArray();
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, drawn.OrderBy(n => n));
            numbers.Clear();
        }
    }

    [Fact]
    public void ObjectPoolHandsBackObjectsFirstInFirstOutPerType()
    {
        ObjectPoolManager pool = new ObjectPoolManager(2);
        GameObject a = new GameObject("a"), b = new GameObject("b"), c = new GameObject("c");
        Assert.Null(pool.GetFreeObject(0));
        pool.AddObject(a, 0);
        pool.AddObject(c, 1);
        pool.AddObject(b, 0);
        Assert.Same(a, pool.GetFreeObject(0));
        Assert.Same(b, pool.GetFreeObject(0));
        Assert.Null(pool.GetFreeObject(0));
        Assert.Same(c, pool.GetFreeObject(1));
        Assert.Null(pool.GetFreeObject(2));
        Assert.Null(pool.GetFreeObject(-1));
    }
}

public class EnvironmentRulesTests : GameTest
{
    /// <summary>Each change comes after its own distance since the last one, in order, and wraps around.</summary>
    [Fact]
    public void EnvironmentChangesByDistance()
    {
        List<EnvironmentChange> changes = new List<EnvironmentChange>
        {
            new EnvironmentChange { AfterDistance = 100 },
            new EnvironmentChange { AfterDistance = 200 },
            new EnvironmentChange { AfterDistance = 50 }
        };
        EnvironmentManager environment = new GameObject("Environment").AddComponent<EnvironmentManager>();
        environment.EnvironmentChanges = changes;
        foreach (var (distance, expected) in new[] { (0f, 0), (150f, 0), (360f, 1), (400f, 1), (420f, 2), (530f, 0) })
        {
            Game.TotalDistance = distance;
            Do("1");
            Assert.Same(changes[expected], environment.Current);
        }
    }
}
