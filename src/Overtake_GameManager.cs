/*
 * Persistent hub shared by the scenes. Awake stores the single instance that GetInstance returns,
 * loads the profile and settings, and keeps the object alive across scene loads. It holds the
 * track and car lists, the per-race counters, and the ads, purchase and achievement services. Most
 * scene changes go through the loading scene: callers set requestedScene and load LoadingScene,
 * and LoadRequestedScene opens the stored target when called. Unlock methods deduct credit and
 * save the profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class Overtake_GameManager : MonoBehaviour 
{
    public string MainMenuScene = "MainMenu";
    public string LoadingScene;
    public string CarSelectionScene;
    public string RaceResultScene;

    /// <summary>
    /// Denominators for the stat bars on the customization screen.
    /// </summary>
    public float MaxHorsePower = 700;
    public float MaxBreakPower = 500;
    public float MaxHandling = 10;

    public List<Overtak_TrackInfo> Tracks;
    public List<Overtake_PlayerCar> Cars;
    public Overtake_Profile Profile;
    public Overtake_Settings Settings;

    public AchievementsManager Achievements;
    public Overtake_IAPManager IAPManager;
    public AdsManager AdsManager;

    public Overtake_Links Links;

    [HideInInspector]
    public Overtake_GPGServices GPGSMgr;

    [HideInInspector]
    public TrafficDirections GameMode;

    [HideInInspector]
    public int SelectedTrackIndex = 0;
    [HideInInspector]
    public int SelectedCarIndex = 0;

    /// <summary>
    /// Profile values copied by EndRacing before the race results are applied.
    /// </summary>
    [HideInInspector]
    public float StartCredit;
    [HideInInspector]
    public float StartXP;
    [HideInInspector]
    public float StartDistance;
    [HideInInspector]
    public float StartOvertakes;
    [HideInInspector]
    public float OldMaxSpeed;


    /// <summary>
    /// Counters for the current race, zeroed by StartRacing; EndRacing divides TotalDistance by
    /// 1000.
    /// </summary>
    [HideInInspector]
    public float TotalTime;
    [HideInInspector]
    public float TotalDistance;
    [HideInInspector]
    public float Overtakes;
    [HideInInspector]
    public float MaxSpeed;

    private string requestedScene;
    static Overtake_GameManager instance = null;
    public static Overtake_GameManager GetInstance()
    {
        return instance;
    }


    int index;
    int icount;

    /// <summary>
    /// Loading happens before any Start runs, so this Start and the Start methods of other objects
    /// in the scene see the loaded data.
    /// </summary>
    void Awake()
    {
        instance = this;
        Profile.Load();
        Settings.Load();

        DontDestroyOnLoad(this.transform.gameObject);
    }

    // Use this for initialization
    void Start()
    {
        // On the first run the quality level is chosen from system memory, more than 1024 MB
        // giving level 1 and otherwise 0, and it is saved so later runs reuse it.
        Settings.RunCount++;
        if (Settings.RunCount == 1)
        {
            if(SystemInfo.systemMemorySize > 1024)
            {
                Settings.GraphicsQuality = 1;
            }
            else 
            {
                Settings.GraphicsQuality = 0;
            }
            Settings.Save();
        }
        QualitySettings.SetQualityLevel(Settings.GraphicsQuality);

        GPGSMgr = new Overtake_GPGServices();
        GPGSMgr.Activate();

        this.AdsManager.Init(this.transform.gameObject);
        IAPManager.Init();


        // Every track's IsLocked flag is rebuilt from the profile.
        if (Profile != null)
        {
            if (Tracks != null)
            {
                for (index = 0; index < Tracks.Count; index++)
                {
                    if (Profile.IsTrackUnlocked(index))
                    {
                        Tracks[index].IsLocked = false;
                    }
                    else 
                    {
                        Tracks[index].IsLocked = true;
                    }
                }
            }
        }

        // Only cars in the profile's unlocked list get their saved color and add-on; the per-car
        // profile arrays are indexed by car index.
        SelectedCarIndex = Profile.SelectedCarIndex;
        MaxSpeed = Profile.MaxSpeed;
        for (icount = 0; icount < Profile.UnlockedCars.Count; icount++)
        {
            index = Profile.UnlockedCars[icount];
            Cars[index].BodyColor.SelectedRedColor = Profile.SelectedCarBodyRedColor[index];
            Cars[index].BodyColor.SelectedGreenColor = Profile.SelectedCarBodyGreenColor[index];
            Cars[index].BodyColor.SelectedBlueColor = Profile.SelectedCarBodyBlueColor[index];
            Cars[index].SelectedEngineAddOn = Profile.SelectedCarEngineIndex[index];
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Does nothing when credit is short; otherwise it pays, records the track, clears its lock
    /// flag and saves.
    /// </summary>
    public void UnlockSelectedTrack()
    {
        if (Profile.Credit < Tracks[SelectedTrackIndex].RequiredCredit)
        {
            return;
        }

        Profile.Credit -= Tracks[SelectedTrackIndex].RequiredCredit;
        Profile.UnlockedTracks.Add(SelectedTrackIndex);
        Tracks[SelectedTrackIndex].IsLocked = false;
        Profile.Save();
    }

    /// <summary>
    /// Charges only for the parts the profile has not unlocked and records each one, e.g. a locked
    /// car at 2000, an unlocked color and a locked add-on at 300 together cost 2300. The
    /// customization screen reaches this only after its own credit check.
    /// </summary>
    public void UnlockSelectedCarAndCustomization()
    {
        float requiredCredit = 0;
        if (!Profile.IsCarUnlocked(SelectedCarIndex))
        {
            requiredCredit += Cars[SelectedCarIndex].RequiredCredit;
            Profile.UnlockedCars.Add(SelectedCarIndex);
        }
        if (!Profile.IsCarBodyColorUnlocked(SelectedCarIndex, Cars[SelectedCarIndex].BodyColor))
        {
            requiredCredit += Cars[SelectedCarIndex].BodyColor.CreditRequired;
            Profile.SelectedCarBodyRedColor[SelectedCarIndex] = Cars[SelectedCarIndex].BodyColor.SelectedRedColor;
            Profile.SelectedCarBodyGreenColor[SelectedCarIndex] = Cars[SelectedCarIndex].BodyColor.SelectedGreenColor;
            Profile.SelectedCarBodyBlueColor[SelectedCarIndex] = Cars[SelectedCarIndex].BodyColor.SelectedBlueColor;
        }



        if (!Profile.IsCarEngineAddOnUnlocked(SelectedCarIndex, Cars[SelectedCarIndex].SelectedEngineAddOn))
        {
            requiredCredit += Cars[SelectedCarIndex].SelectedPower.CreditRequired;
            Profile.SelectedCarEngineIndex[SelectedCarIndex] = Cars[SelectedCarIndex].SelectedEngineAddOn;
        }

        Profile.Credit -= requiredCredit;
        Profile.Save();
    }

    public void SaveLowQualitySettingsForSelectedTrack()
    {

    }

    // Show main menu according to parameters
    public void ShowMainMenu(bool isShowLoadingScene)
    {
        if (!isShowLoadingScene)
        {
            this.AdsManager.InitBannerAd(MainMenuScene);
            Application.LoadLevel(MainMenuScene); 
        }
        else
        {
            requestedScene = MainMenuScene;
            ShowLoadingScene();
        }
    }

    /// <summary>
    /// The banner is initialised for each scene name just before that scene loads.
    /// </summary>
    public void ShowLoadingScene()
    {
        this.AdsManager.InitBannerAd(LoadingScene);
        Application.LoadLevel(LoadingScene);
    }

    public void LoadRequestedScene()
    {
        this.AdsManager.InitBannerAd(requestedScene);
        Application.LoadLevel(requestedScene);
    }

    public void LoadScene(string sceneName)
    {
        requestedScene = sceneName;
        ShowLoadingScene();
    }

    /// <summary>
    /// Loads the loading scene directly, without the InitBannerAd call that ShowLoadingScene makes.
    /// </summary>
    public void LoadCarSelectionScene()
    {
        requestedScene = CarSelectionScene;
        Application.LoadLevel(LoadingScene);
    }

    public void ChangeQualitySettings(int qualitySettings)
    {
        QualitySettings.SetQualityLevel(qualitySettings);
        Settings.GraphicsQuality = qualitySettings;
        Settings.Save();
    }

    /// <summary>
    /// Zeroes the race counters, stores the chosen car in the profile, and routes to the selected
    /// track's scene through the loading scene.
    /// </summary>
    public void StartRacing()
    {
        Overtakes = 0;
        TotalDistance = 0;
        TotalTime = 0;
        Profile.SelectedCarIndex = SelectedCarIndex;

        requestedScene = Tracks[SelectedTrackIndex].SceneName;
        Application.LoadLevel(LoadingScene);
    }

    /// <summary>
    /// The snapshots must be taken before UpdateCreditAndXP changes the profile, so the values from
    /// before the race stay available. TotalDistance is divided first, e.g. 2500 becomes 2.5.
    /// </summary>
    public void EndRacing()
    {
        StartCredit = Profile.Credit;
        StartXP = Profile.XP;
        StartOvertakes = Profile.TotalOvertakes;
        StartDistance = Profile.TotalDistance;
        OldMaxSpeed = Profile.MaxSpeed;

        TotalDistance /= 1000;

        Profile.UpdateCreditAndXP(TotalTime, TotalDistance, Overtakes, MaxSpeed);
        requestedScene = RaceResultScene;
        Application.LoadLevel(LoadingScene);
    }
}
