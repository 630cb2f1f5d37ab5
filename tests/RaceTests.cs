using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    static GameObject Car => UnityEngine.Object.FindObjectOfType<Overtake_PlayerCarDamage>().gameObject;
    static float Z => Car.transform.position.z;
    static float Speed => TrackBuilder.Instance.PlayerCarSpeedInKMh();
    static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    static bool Shown(string panel) => Host.Screen().Split('\n')[0].Contains(panel);
    static bool Paused => Host.Screen().Contains("(paused)");

    static void StartRace(params string[] options)
    {
        Do("TrackUIEventManager.SelectTrack 0", "CustomizationUIEventManager.StartRacing");
        Do(options);
        Do("Overtake_ControlOptions.StartRacing");
    }

    static void Place(float x, float z)
    {
        Car.transform.position = new Vector3(x, 0, z);
    }

    static void Stop(float yaw = 0)
    {
        Car.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 3000 && !done(); i++)
            Do("1");
        Assert.True(done());
    }

    static float Hud(string text) => float.Parse(Host.Find(text).GetComponent<UnityEngine.UI.Text>().text.Split(' ')[0]);

    /// <summary>Beside the lanes, where road blocks and traffic are not hit, until road blocks are placed.</summary>
    static Transform DriveToRoadBlocks()
    {
        StartRace();
        Place(6.5f, Z);
        Assert.Empty(All<ObstacleController>());
        Until(() => All<destruction>().Any() && All<ObstacleController>().Any(b => !(b is destruction)));
        Assert.Equal(ObstacleModes.RoadBlocks, EnvironmentManager.Instance.Current.ObstacleMode);
        return All<ObstacleController>()[0].transform;
    }

    /// <summary>The mode chosen in the menu sets the direction of the traffic in the race.</summary>
    [Fact]
    public void GameModeSetsTrafficDirection()
    {
        foreach (string mode in new[] { "WrongWay", "TwoWay", "Sideways" })
        {
            Do("MenuManager.SelectGameMode " + mode);
            StartRace();
            TrafficController[] traffic = All<TrafficController>();
            Assert.Equal(mode != "Sideways", traffic.Any(t => t.Direction == TrafficDirections.WrongWay));
            foreach (TrafficController t in traffic)
            {
                bool wrong = mode == "WrongWay" || mode == "TwoWay" && t.LineNumber == 2;
                Assert.Equal(wrong ? TrafficDirections.WrongWay : TrafficDirections.OneWay, t.Direction);
                Assert.Equal(wrong, t.transform.forward.z < 0);
            }
            Do("TrackBuilder.MainMenu");
        }
    }

    [Fact]
    public void DrivingSpawnsAheadAndRecyclesBehind()
    {
        StartRace();
        TrackTileSettings first = All<TrackTileSettings>().Single(t => t.TileIndex == 1);
        TrafficController[] traffic = All<TrafficController>();
        Assert.True(All<TrackTileSettings>().Max(t => t.transform.position.z) > Z + 150);
        Assert.NotEmpty(traffic);
        Assert.All(traffic, t => Assert.True(t.transform.position.z > Z + 50));
        float distance = Hud("DistanceText"), speed = Hud("SpeedText");
        Do("600");
        Assert.True(Z > 250);
        Assert.True(Hud("DistanceText") > distance + 250);
        Assert.True(Hud("SpeedText") > speed + 150);
        Assert.True(first.TileIndex > 1 && first.transform.position.z > Z);
        Assert.Contains(traffic, t => !t.gameObject.activeSelf);
        Assert.All(All<TrafficController>(), t => Assert.True(t.transform.position.z > Z - TrackBuilder.Instance.TrafficBuilderRef.DisableTrafficAtDistance - 2));
    }

    [Fact]
    public void PassedRoadBlockGoesBackToThePool()
    {
        GameObject block = DriveToRoadBlocks().gameObject;
        Until(() => !block.activeSelf);
        Assert.True(block.transform.position.z < Z);
        Until(() => block.activeSelf);
        Assert.True(block.transform.position.z > Z);
    }

    [Fact]
    public void NitroIsCountedSavedAndSpeedsUp()
    {
        StartRace();
        Place(6.5f, Z);
        Do("900");
        float top = Speed;
        Do("TrackBuilder.EnableNitro", "120");
        Assert.True(Speed > top + 1);
        Assert.Equal(2, Game.Profile.AvailableNitro);
        Game.Profile.IsUnlimitedNitroEnable = true;
        Do("TrackBuilder.EnableNitro");
        Assert.Equal(2, Game.Profile.AvailableNitro);
        Restart();
        Assert.Equal(2, Game.Profile.AvailableNitro);
    }

    [Fact]
    public void CloseOvertakeInTheNextLaneScores()
    {
        StartRace();
        Transform target = All<TrafficController>().OrderBy(t => t.transform.position.z).First().transform;
        Place(target.position.x + (target.position.x > 0 ? -3.5f : 3.5f), target.position.z - 10);
        Assert.Equal(0, Game.Overtakes);
        Until(() => Game.Overtakes > 0);
        Assert.True(Z > target.position.z);
        Assert.Contains("CloseOvertakeText(Clone): Close overtake!", Host.Screen());
    }

    [Fact]
    public void HeadOnCrashOpensRepairMenuAndVideoRepairs()
    {
        Transform block = DriveToRoadBlocks();
        Overtake_PlayerCarDamage damage = Car.GetComponent<Overtake_PlayerCarDamage>();
        Place(block.position.x, block.position.z - 2.8f);
        Stop();
        Until(() => damage.Damaged > 0);
        Assert.Equal(1, damage.Damaged);
        Do("55");
        Assert.False(Paused);
        Do("10");
        Assert.True(Paused && Shown("RepairMenu"));
        Do("TrackBuilder.WatchAndRepair");
        Assert.Equal(0, damage.Damaged);
        Assert.True(Shown("ResumeMenu") && !Shown("RepairMenu"));
        Do("TrackBuilder.ResumeGame");
        Assert.False(Paused || Shown("ResumeMenu"));
    }

    [Fact]
    public void FlippedCarEndsTheRaceAfterThreeSeconds()
    {
        StartRace();
        // Tipped over twice, briefly: each tip counts only while it lasts.
        Car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Do("60");
        Stop();
        Do("150");
        Car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Do("5");
        Stop();
        Do("200");
        Assert.Equal("Highway", Application.loadedLevelName);
        Car.transform.rotation = Quaternion.Euler(0, 0, 180);
        Do("170");
        Assert.Equal("Highway", Application.loadedLevelName);
        Do("20");
        Assert.Equal("RaceResult", Application.loadedLevelName);
    }

    /// <summary>Turned around, the car drives back until it turns the right way again or meets the wall behind the race.</summary>
    [Fact]
    public void DrivingTheWrongWayShowsWrongWayAndTheWallEndsTheRace()
    {
        StartRace();
        Place(6.5f, Z);
        GameObject sign = TrackBuilder.Instance.WrongWayObj;
        Do("600");
        Assert.False(sign.activeSelf);
        Stop(180);
        Do("60");
        Assert.True(sign.activeSelf);
        Stop();
        Do("5");
        Assert.False(sign.activeSelf);
        Stop(180);
        Until(() => Application.loadedLevelName == "RaceResult");
    }

    [Fact]
    public void ChangeCameraCyclesAndDollyHandsFocusOn()
    {
        StartRace("Overtake_ControlOptions.AutoGas_No");
        Overtake_CameraManager cameras = Overtake_CameraManager.Instance;
        Action<int> selected = i =>
        {
            Assert.Same(cameras.Cameras[i], cameras.GetSelectedCamera());
            Assert.Equal(Enumerable.Range(0, 3).Select(c => c == i), cameras.Cameras.Select(c => c.gameObject.activeSelf));
        };
        selected(0);
        Do("TrackBuilder.ChangeCamera");
        selected(1);
        Do("TrackBuilder.ChangeCamera");
        selected(2);
        Do("180");
        selected(0);
    }

    [Fact]
    public void PauseResumeRestartAndQuit()
    {
        StartRace();
        Do("TrackBuilder.PauseGame");
        float z = Z;
        Do("60");
        Assert.Equal(z, Z);
        Assert.True(Paused && Shown("PauseMenu"));
        Do("TrackBuilder.ResumeGame", "60");
        Assert.True(Z > z);
        Assert.False(Paused || Shown("PauseMenu"));
        TrackBuilder race = TrackBuilder.Instance;
        Do("TrackBuilder.PauseGame", "TrackBuilder.RestartRace");
        Assert.NotSame(race, TrackBuilder.Instance);
        Assert.True(Z < z && Game.TotalDistance < 1);
        Assert.True(Paused && Shown("ControlsOptionsPanel") && !Shown("PauseMenu"));
        Do("TrackBuilder.PauseGame", "TrackBuilder.MainMenu");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.False(Paused);
    }

    [Fact]
    public void ControlOptionsBeforeTheRace()
    {
        Do("TrackUIEventManager.SelectTrack 0", "CustomizationUIEventManager.StartRacing");
        Assert.True(Paused && Shown("ControlsOptionsPanel"));
        GameObject gas = TrackBuilder.Instance.GasPedal.gameObject;
        Do("Overtake_ControlOptions.AutoGas_Yes");
        Assert.False(gas.activeSelf);
        Do("Overtake_ControlOptions.AutoGas_No", "set ControlSensitivitySlider 40", "Overtake_ControlOptions.StartRacing", "60");
        Assert.Equal(40, Car.GetComponent<GI_RaceDriverController>().SteeringSensitivity);
        Assert.True(gas.activeSelf);
        Assert.False(Paused || Shown("ControlsOptionsPanel"));
        Assert.Equal(0, Speed);
        Do("touch GasPedal", "120");
        float speed = Speed;
        Assert.True(speed > 30);
        Do("touch none", "30");
        Assert.True(Speed < speed);
        Do("touch GasPedal", "Overtake_ControlOptions.SterringThroughArrows");
        Do("Overtake_ControlOptions.RightArrowIsDown", "Overtake_ControlOptions.RightArrowIsDown", "30");
        float right = Car.transform.forward.x;
        Assert.True(right > 0.01f);
        Do("Overtake_ControlOptions.RightArrowIsUp", "Overtake_ControlOptions.SteeringThroughTilt", "tilt -0.5", "30");
        Assert.True(Car.transform.forward.x < right - 0.01f);
        speed = Speed;
        Do("touch BrakePedal", "60");
        Assert.True(Speed < speed - 40);
        Restart();
        Assert.Equal(40, Game.Settings.SteeringSensitivity);
    }

    [Fact]
    public void LowFrameRatePromptsForLowQuality()
    {
        float frame = Engine.FrameTime;
        Do("MenuManager.ChangeQualitySettings 2");
        StartRace("Overtake_ControlOptions.AutoGas_No");
        Engine.FrameTime = 1 / 20f;
        try
        {
            Do("500");
            Assert.False(Paused || Shown("OptimizationPanel"));
            Do("120");
            Assert.True(Paused && Shown("OptimizationPanel"));
            Do("Optimizer.OptimizedOK");
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.False(Paused || Shown("OptimizationPanel"));
        }
        finally
        {
            Engine.FrameTime = frame;
        }
    }

    [Fact]
    public void EndRaceEarnsCreditAndXPForTimeAndDistance()
    {
        StartRace();
        Do("600");
        float time = Game.TotalTime, km = Game.TotalDistance / 1000, credit = Game.Profile.Credit, xp = Game.Profile.XP;
        Do("TrackBuilder.EndRace");
        Assert.Equal("RaceResult", Application.loadedLevelName);
        float speed = km * 1000 / time;
        Assert.True(speed * km > 1);
        Restart();
        Assert.Equal(credit + (int)(speed * km), Game.Profile.Credit);
        Assert.Equal(xp + (int)(speed * km * 2), Game.Profile.XP);
    }
}
