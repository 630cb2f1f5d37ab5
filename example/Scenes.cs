// The host's stand-in for Unity's scenes and prefabs: each builder creates a scene's objects with
// the values the inspector would hold, and registers it with the engine stand-in's LoadLevel.
// Art and sound are blank placeholders.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scenes
{
    public const string Boot = "Boot";
    public static readonly string[] TrackScenes = { "Highway", "Desert" };

    static string saves;

    /// <summary>Registers every scene; the save files go to saveFolder.</summary>
    public static void Register(string saveFolder)
    {
        saves = Path.GetFullPath(saveFolder) + "/";
        string[] layers = { "Car", "Player", "Dangerous", "Wheel", "Wooden" };
        for (int i = 0; i < layers.Length; i++)
            Engine.SetLayerName(8 + i, layers[i]);
        Engine.RegisterScene(Boot, BuildBoot);
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("Loading", () => Obj("Loading").AddComponent<LoadRequestedScene>());
        Engine.RegisterScene("CarSelection", BuildCarSelection);
        foreach (string track in TrackScenes)
            Engine.RegisterScene(track, BuildTrack);
        Engine.RegisterScene("RaceResult", BuildRaceResult);
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Slider NewSlider(string name, GameObject parent, float min, float max)
    {
        Slider s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    static Menu NewMenu(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        go.AddComponent<CanvasGroup>();
        Menu menu = go.AddComponent<Menu>();
        go.GetComponent<Animator>().BoolStates["IsOpen"] = "Open";
        return menu;
    }

    static GUITexture Pedal(string name, GameObject parent, float x)
    {
        GUITexture pedal = Add<GUITexture>(name, parent);
        pedal.pixelInset = new Rect(x, 0, 200, 200);
        return pedal;
    }

    static List<Overtake_Achievement> Tiers(string kind, params float[] points)
    {
        List<Overtake_Achievement> tiers = new List<Overtake_Achievement>();
        string[] names = { "Bronze", "Silver", "Gold" };
        for (int i = 0; i < points.Length; i++)
            tiers.Add(new Overtake_Achievement { Name = names[i] + " " + kind, RequiredPoints = points[i], GGSId = "ACH_" + kind.ToUpper() + "_" + i });
        return tiers;
    }

    static void BuildBoot()
    {
        Overtake_GameManager gm = Add<Overtake_GameManager>("GameManager");
        gm.MainMenuScene = "MainMenu";
        gm.LoadingScene = "Loading";
        gm.CarSelectionScene = "CarSelection";
        gm.RaceResultScene = "RaceResult";
        gm.Tracks = new List<Overtak_TrackInfo>
        {
            new Overtak_TrackInfo { TrackName = "Highway", SceneName = "Highway" },
            new Overtak_TrackInfo { TrackName = "Desert", SceneName = "Desert", IsLocked = true, RequiredCredit = 5000 }
        };
        gm.Cars = new List<Overtake_PlayerCar> { Car(0, 180, 6, 300, 0), Car(1, 320, 8, 420, 8000) };
        gm.Profile = new Overtake_Profile
        {
            PlayerName = "Player",
            Credit = 1000,
            UnlockedCars = new List<int> { 0 },
            SelectedCarBodyRedColor = new List<float> { 1, 1 },
            SelectedCarBodyGreenColor = new List<float> { 1, 1 },
            SelectedCarBodyBlueColor = new List<float> { 1, 1 },
            SelectedCarGlassColorIndex = new List<int> { 0, 0 },
            SelectedCarEngineIndex = new List<int> { 0, 0 },
            UnlockedTracks = new List<int> { 0 },
            AvailableNitro = 3,
            filePath = saves
        };
        gm.Settings = new Overtake_Settings { filePath = saves };
        gm.Achievements = new AchievementsManager
        {
            DefaultAchievement = new Overtake_Achievement { Name = "Rookie", RequiredPoints = 0 },
            XPAchievements = Tiers("XP", 100, 1000, 10000),
            DistanceAchievements = Tiers("Distance", 1, 10, 100),
            OvertakesAchievements = Tiers("Overtakes", 5, 50, 500),
            SpeedAchievements = Tiers("Speed", 100, 200, 300)
        };
        gm.IAPManager = new Overtake_IAPManager { Products = new List<Overtake_IAPProduct>() };
        string[] consumables = { "creditplus", "creditvalue" };
        foreach (string id in new[] { "superoffer", "tracksoffer", "carsoffer", "adsfree", "creditplus", "creditvalue", "unlimitednitro" })
            gm.IAPManager.Products.Add(new Overtake_IAPProduct
            {
                ProductId = "com.minefen.overtake." + id,
                Type = System.Array.IndexOf(consumables, id) >= 0 ? ProductType.Consumable : ProductType.NonConsumable
            });
        gm.AdsManager = new AdsManager();
        gm.Links = new Overtake_Links
        {
            GoogleAppStore = "https://play.google.com/store/apps/details?id=com.minefen.overtake",
            AppleAppStore = "https://itunes.apple.com/app/overtake",
            GameFacebookPage = "https://www.facebook.com/overtakegame",
            CompanyFacebookPage = "https://www.facebook.com/minefen",
            GooglePlus = "https://plus.google.com/+minefen",
            YoutubeChannel = "https://www.youtube.com/minefen",
            Twitter = "https://twitter.com/minefen"
        };
        Obj("LoadMainMenu").AddComponent<LoadMainMenu>();
    }

    static Overtake_PlayerCar Car(int index, float power, float handling, float braking, float price)
    {
        Material body = new Material { name = "CarBody" + index };
        GameObject model = Engine.Prefab("CarModel" + index);
        Add<MeshRenderer>("Body", model).sharedMaterial = body;

        GameObject car = Engine.Prefab("PlayerCar" + index);
        car.layer = LayerMask.NameToLayer("Player");
        car.AddComponent<Rigidbody>().mass = 1200;
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1.4f, 4.4f);
        car.AddComponent<AxisCarController>();
        car.AddComponent<Drivetrain>().maxPower = power;
        car.AddComponent<CarDynamics>();
        car.AddComponent<GI_RaceDriverController>();
        car.AddComponent<Speedometer>();
        car.AddComponent<Nitro>();
        car.AddComponent<WrongWayIndicator>();
        car.AddComponent<Overtake_PlayerCarDamage>();
        car.AddComponent<UpdateTrackTileIndex>();
        Add<MeshRenderer>("Body", car).sharedMaterial = body;
        Obj("Camera Mount Driver", car).transform.localPosition = new Vector3(0, 1.2f, 0.2f);
        for (int w = 0; w < 4; w++)
            Add<Wheel>("Wheel" + w, car).gameObject.layer = LayerMask.NameToLayer("Wheel");
        car.AddComponent<Axles>();

        return new Overtake_PlayerCar
        {
            CarModelPrefeb = model,
            PlayerCarPrefeb = car,
            BodyMaterial = body,
            EnginePower = power,
            Handling = handling,
            Braking = braking,
            RequiredCredit = price,
            BodyColor = new Overtake_CarBodyColor { CreditRequired = 500 },
            EnginePowerAddOns = new List<Overtake_EnginePowerAddOn>
            {
                new Overtake_EnginePowerAddOn(),
                new Overtake_EnginePowerAddOn { PowerAddOnValue = 60, CreditRequired = 1500 },
                new Overtake_EnginePowerAddOn { PowerAddOnValue = 120, CreditRequired = 3000 }
            }
        };
    }

    static void BuildMainMenu()
    {
        GameObject canvas = Obj("Canvas");
        MenuManager mm = canvas.AddComponent<MenuManager>();
        mm.XPValue = Label("XPValue", canvas);
        mm.CreditValue = Label("CreditValue", canvas);
        mm.HomeButton = Obj("HomeButton", canvas, false);
        mm.SuperOfferPanel = Obj("SuperOfferPanel", canvas);
        mm.TracksOfferPanel = Obj("TracksOfferPanel", canvas);
        mm.CurrentMenu = NewMenu("MainMenuPanel", canvas);
        mm.ExitConfirmationMenu = NewMenu("ExitConfirmationPanel", canvas);

        GameObject tracks = NewMenu("TracksPanel", canvas).gameObject;
        GameObject unlock = Obj("UnlockTrackPanel", tracks);
        TrackUnlockUIManager unlocker = unlock.AddComponent<TrackUnlockUIManager>();
        unlocker.BuyCreditButton = Obj("BuyCreditButton", unlock, false);
        unlocker.UnlockButton = Obj("UnlockButton", unlock, false);
        unlocker.YourCreditValue = Label("YourCreditValue", unlock);
        unlocker.RequiredCreditValue = Label("RequiredCreditValue", unlock);
        tracks.AddComponent<TrackUIEventManager>().trackUnlockManager = unlocker;
        for (int i = 0; i < TrackScenes.Length; i++)
        {
            TrackLockedOverlay overlay = Add<TrackLockedOverlay>(TrackScenes[i] + "Button", tracks);
            overlay.TrackIndex = i;
            overlay.UnlockedImage = Obj(TrackScenes[i] + "Unlocked", overlay.gameObject);
            overlay.LockedImage = Obj(TrackScenes[i] + "Locked", overlay.gameObject);
        }

        GameObject store = NewMenu("StorePanel", canvas).gameObject;
        StoreUIManager shop = store.AddComponent<StoreUIManager>();
        shop.BuySuperOfferButton = Obj("BuySuperOfferButton", store);
        shop.SuperOfferAvailed = Obj("SuperOfferAvailed", store);
        shop.BuyAllTracksButton = Obj("BuyAllTracksButton", store);
        shop.AllTracksOfferAvailed = Obj("AllTracksOfferAvailed", store);
        shop.BuyAllCarsButton = Obj("BuyAllCarsButton", store);
        shop.AllCarsOfferAvailed = Obj("AllCarsOfferAvailed", store);
        shop.BuyAdsFreeButton = Obj("BuyAdsFreeButton", store);
        shop.AdsFreeOfferAvailed = Obj("AdsFreeOfferAvailed", store);
        GameObject box = Obj("MsgBoxPanel", store);
        shop.MsgBoxTitle = Label("MsgBoxTitle", box);
        shop.Msg = Label("Msg", box);
        shop.MsgBoxOkButton = Obj("MsgBoxOkButton", box);

        GameObject settingsPanel = NewMenu("SettingsPanel", canvas).gameObject;
        SettingsUIManager settings = settingsPanel.AddComponent<SettingsUIManager>();
        settings.QualitySettingsMarker = settingsPanel.AddComponent<MarkSelected>();
        settings.LowGraphics = Add<Image>("LowGraphics", settingsPanel);
        settings.LowGraphicsOutline = settings.LowGraphics.gameObject.AddComponent<Outline>();
        settings.NormalGraphics = Add<Image>("NormalGraphics", settingsPanel);
        settings.NormalGraphicsOutline = settings.NormalGraphics.gameObject.AddComponent<Outline>();
        settings.HighGraphics = Add<Image>("HighGraphics", settingsPanel);
        settings.HighGraphicsOutline = settings.HighGraphics.gameObject.AddComponent<Outline>();
        settings.QualitySettingsWaitMsg = Label("QualitySettingsWaitMsg", settingsPanel);
        settings.OkWaitButton = Obj("OkWaitButton", settingsPanel, false);
        settings.SteeringSensitivitySlider = NewSlider("SteeringSensitivitySlider", settingsPanel, 10, 100);
        settings.SteeringSensitivityValue = Label("SteeringSensitivityValue", settingsPanel);
        settings.CamHeightSlider = NewSlider("CamHeightSlider", settingsPanel, 0.5f, 3);
        settings.CamHeightValue = Label("CamHeightValue", settingsPanel);
        settings.CamDistanceSlider = NewSlider("CamDistanceSlider", settingsPanel, 3, 10);
        settings.CamDistanceValue = Label("CamDistanceValue", settingsPanel);
        settings.CamMaxFOVSlider = NewSlider("CamMaxFOVSlider", settingsPanel, 60, 120);
        settings.CamMaxFOVValue = Label("CamMaxFOVValue", settingsPanel);
        settings.SignInButton = Obj("SignInButton", settingsPanel);
        settings.SignOutButton = Obj("SignOutButton", settingsPanel);

        GameObject free = NewMenu("FreeCreditPanel", canvas).gameObject;
        FreeCreditUIManager credit = free.AddComponent<FreeCreditUIManager>();
        credit.CreditText = Label("CreditText", free);
        credit.LikeUs = Obj("LikeUs", free);
        credit.Liked = Obj("Liked", free);
        credit.FollowUs = Obj("FollowUs", free);
        credit.Following = Obj("Following", free);
        credit.PlusUs = Obj("PlusUs", free);
        credit.Plused = Obj("Plused", free);
        credit.Subscribe = Obj("Subscribe", free);
        credit.Subscribed = Obj("Subscribed", free);
        credit.VisitUs = Obj("VisitUs", free);
        credit.Visited = Obj("Visited", free);
    }

    static void BuildCarSelection()
    {
        GameObject canvas = Obj("Canvas");
        CustomizationUIEventManager ui = canvas.AddComponent<CustomizationUIEventManager>();
        ui.CarPosition = Obj("CarPosition").transform;
        ui.Camera = Obj("Camera");
        ui.NormalStatePanel = Obj("NormalStatePanel", canvas);
        ui.ConfirmationStatePanel = Obj("ConfirmationStatePanel", canvas, false);
        ui.NotEnoughCreditStatePanel = Obj("NotEnoughCreditStatePanel", canvas, false);
        ui.CarsOfferPanel = Obj("CarsOfferPanel", canvas, false);
        GameObject normal = ui.NormalStatePanel;
        ui.NextCarObj = Obj("NextCar", normal);
        ui.PrevCarObj = Obj("PrevCar", normal);
        ui.StartRaceButton = Obj("StartRaceButton", normal);
        ui.BuyCreditPlusButton = Obj("BuyCreditPlusButton", normal);
        ui.ResetCarButton = Obj("ResetCarButton", normal);
        ui.PowerBar = Add<Image>("PowerBar", normal);
        ui.HandlingBar = Add<Image>("HandlingBar", normal);
        ui.BreakingBar = Add<Image>("BreakingBar", normal);
        ui.CARRequiredCR = Label("CARRequiredCR", normal);
        ui.CustomizationRequiredCR = Label("CustomizationRequiredCR", normal);
        ui.ConfirmationStateCARCR = Label("ConfirmationStateCARCR", ui.ConfirmationStatePanel);
        ui.ConfirmationStateCusCR = Label("ConfirmationStateCusCR", ui.ConfirmationStatePanel);
        ui.SteeringSensitivitySlider = NewSlider("SteeringSensitivitySlider", normal, 10, 100);
        ui.SteeringSensitivityValue = Label("SteeringSensitivityValue", normal);
        ui.RedColorSlider = NewSlider("RedColorSlider", normal, 0, 1);
        ui.GreenColorSlider = NewSlider("GreenColorSlider", normal, 0, 1);
        ui.BlueColorSlider = NewSlider("BlueColorSlider", normal, 0, 1);
        ui.NitroValue = Label("NitroValue", normal);
        ui.BuyNitroButton = Obj("BuyNitroButton", normal);
        ui.BuyNitroTitle = Obj("BuyNitroTitle", normal);
    }

    const float TileLength = 50f;
    static readonly float[] Lanes = { -3.5f, 0f, 3.5f };

    static GameObject Tile(int type)
    {
        GameObject tile = Engine.Prefab("Tile" + type);
        TrackTileSettings settings = tile.AddComponent<TrackTileSettings>();
        settings.Lines = new List<TrackLine>();
        foreach (float x in Lanes)
        {
            GameObject lane = Obj("Lane", tile);
            lane.transform.localPosition = new Vector3(x, 0, TileLength / 2);
            settings.Lines.Add(new TrackLine { Positions = new List<Transform> { lane.transform } });
        }
        Obj("_RoadConnector_A", tile).transform.localPosition = new Vector3(0, 0, TileLength);
        BoxCollider road = Add<BoxCollider>("Road", tile);
        road.isTrigger = true;
        road.center = new Vector3(0, 0.5f, TileLength / 2);
        road.size = new Vector3(12, 1, TileLength);
        return tile;
    }

    static GameObject TrafficCar(int type)
    {
        GameObject car = Engine.Prefab("TrafficCar" + type);
        car.layer = LayerMask.NameToLayer("Car");
        car.tag = "Metal";
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1.4f, 4.4f);
        car.AddComponent<TrafficController>().MaxSpeed = 12 + 4 * type;
        car.AddComponent<UpdateTrackTileIndex>();
        BoxCollider close = Add<BoxCollider>("CloseOvertakeZone", car);
        close.isTrigger = true;
        close.size = new Vector3(5.6f, 2, 6);
        close.tag = "Dangerous";
        return car;
    }

    static GameObject RoadBlock<T>(string name) where T : ObstacleController
    {
        GameObject block = Engine.Prefab(name);
        block.layer = LayerMask.NameToLayer("Dangerous");
        block.AddComponent<Rigidbody>();
        block.AddComponent<BoxCollider>().size = new Vector3(2.5f, 1, 1);
        block.AddComponent<UpdateTrackTileIndex>();
        block.AddComponent<T>();
        return block;
    }

    static void BuildTrack()
    {
        GameObject hud = Obj("HUD");
        GameObject grid = Obj("StartingGrid");
        Obj("_RoadConnector_A", grid);

        TrackBuilder track = Add<TrackBuilder>("TrackBuilder");
        track.PlayerCarPosition = Obj("PlayerCarPosition").transform;
        track.PlayerCarPosition.position = new Vector3(0, 0, 10);
        track.StartingGrid = grid;
        BoxCollider wall = Add<BoxCollider>("StartingWall");
        wall.isTrigger = true;
        wall.size = new Vector3(12, 2, 1);
        wall.tag = "WrongSideOfTrack";
        track.StartingWall = wall.gameObject;
        track.TrackTilesPrefab = new List<GameObject> { Tile(0), Tile(1) };
        track.GasPedal = Pedal("GasPedal", hud, 1000);
        track.GasPedal.gameObject.SetActive(false);
        track.BrakePedal = Pedal("BrakePedal", hud, 0);
        track.HandBrake = Pedal("HandBrake", hud, 250);
        track.SpeedoMeter = Add<Image>("SpeedoMeter", hud);
        track.RpmCircle = Add<Image>("RpmCircle", hud);
        track.SpeedText = Label("SpeedText", hud);
        track.DistanceText = Label("DistanceText", hud);
        track.TimeText = Label("TimeText", hud);
        track.DamageBar = Add<Image>("DamageBar", hud);
        track.DamageCircle = Add<Image>("DamageCircle", hud);
        track.WrongWayObj = Obj("WrongWay", hud);
        track.PauseMenu = Obj("PauseMenu", hud, false);
        track.RepairMenu = Obj("RepairMenu", hud, false);
        track.ResumeMenu = Obj("ResumeMenu", hud, false);
        track.RaceEndPanel = Obj("RaceEndPanel", hud, false);
        track.NitroPanel = Obj("NitroPanel", hud);
        track.NitroBar = Add<Image>("NitroBar", track.NitroPanel);
        track.SkidMarksObj = Add<Skidmarks>("Skidmarks");
        track.DustParticleEffect = Engine.Prefab("Dust");
        track.SparkeParticleEffect = Engine.Prefab("Sparks");

        track.CloseOvertakeCR = Add<CloseOvertakeShowCR>("CloseOvertakeCR", hud);
        GameObject crText = Engine.Prefab("CloseOvertakeText");
        crText.AddComponent<Text>().text = "Close overtake!";
        track.CloseOvertakeCR.CRTextPrefab = crText;

        TrafficBuilder traffic = Add<TrafficBuilder>("TrafficBuilder");
        traffic.LayerForRayCast = LayerMask.GetMask("Car", "Player", "Dangerous");
        traffic.VehiclePrefabs = new List<GameObject> { TrafficCar(0), TrafficCar(1) };
        traffic.ObstaclesPrefebs = new List<GameObject> { RoadBlock<ObstacleController>("Barrier"), RoadBlock<destruction>("Cones") };
        track.TrafficBuilderRef = traffic;

        Add<EnvironmentManager>("EnvironmentManager").EnvironmentChanges = new List<EnvironmentChange>
        {
            new EnvironmentChange { EndTrackPrefebIndex = 2, AfterDistance = 200, ObstacleMode = ObstacleModes.NPCTraffic, ObstaclesDensity = 2 },
            new EnvironmentChange { EndTrackPrefebIndex = 2, AfterDistance = 200, ObstacleMode = ObstacleModes.RoadBlocks, ObstaclesDensity = 1 }
        };

        Overtake_CameraManager cameras = Add<Overtake_CameraManager>("Cameras");
        cameras.Cameras = new List<GI_RaceCamera_Base>
        {
            Add<GI_RaceCamera_SmoothMount>("Camera Mount Driver", cameras.gameObject),
            Add<GI_RaceCamera_CarOrbit>("Orbit Camera", cameras.gameObject, false),
            Add<GI_RaceCamera_DollyCam>("Dolly Camera", cameras.gameObject, false)
        };
        cameras.Cameras[2].FocusControl = true;
        track.CamManager = cameras;

        Overtake_ControlOptions options = Add<Overtake_ControlOptions>("ControlOptions", hud);
        GameObject panel = Obj("ControlsOptionsPanel", hud, false);
        options.ControlsOptionsPanel = panel;
        options.ArrowsPanel = Obj("ArrowsPanel", hud, false);
        options.GasPedal = track.GasPedal.gameObject;
        options.SteeringSensitivitySlider = NewSlider("ControlSensitivitySlider", panel, 10, 100);
        options.SteeringSensitivityValue = Label("ControlSensitivityValue", panel);
        options.AutoGasMarker = Add<MarkSelected>("AutoGasMarker", panel);
        options.Yes = Add<Image>("AutoGasYes", panel);
        options.YesOutline = options.Yes.gameObject.AddComponent<Outline>();
        options.No = Add<Image>("AutoGasNo", panel);
        options.NoOutline = options.No.gameObject.AddComponent<Outline>();
        options.SteeringMarker = Add<MarkSelected>("SteeringMarker", panel);
        options.Tilt = Add<Image>("SteerTilt", panel);
        options.TiltOutline = options.Tilt.gameObject.AddComponent<Outline>();
        options.Arrows = Add<Image>("SteerArrows", panel);
        options.ArrowsOutline = options.Arrows.gameObject.AddComponent<Outline>();

        Optimizer optimizer = Add<Optimizer>("Optimizer");
        optimizer.AcceptableFPS = 25;
        optimizer.FPSCounterText = Label("FPSCounterText", hud);
        optimizer.OptimizationPanel = Obj("OptimizationPanel", hud, false);
    }

    static void BuildRaceResult()
    {
        GameObject canvas = Obj("Canvas");
        ScoreCardUIManager card = canvas.AddComponent<ScoreCardUIManager>();
        card.CreditText = Label("CreditText", canvas);
        card.TotalCredit = Label("TotalCredit", canvas);
        string[] kinds = { "XP", "Distance", "Overtakes", "Speed" };
        foreach (string kind in kinds)
        {
            System.Type type = typeof(ScoreCardUIManager);
            string earned = kind == "Speed" ? "MaxSpeed" : kind + "Earned";
            type.GetField(earned).SetValue(card, Label(earned, canvas));
            type.GetField(kind + "Current").SetValue(card, Label(kind + "Current", canvas));
            type.GetField(kind + "Next").SetValue(card, Label(kind + "Next", canvas));
            type.GetField(kind + "ProgressBar").SetValue(card, Add<Image>(kind + "ProgressBar", canvas));
        }
    }
}
