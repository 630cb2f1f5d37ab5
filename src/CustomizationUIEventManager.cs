/*
 * Drives the car customization screen. It shows the car at the game manager's SelectedCarIndex as
 * a model at CarPosition, mirrors its stats and body color into bars and sliders, and totals the
 * credit still needed for a locked car, color or engine add-on. Every selection change rebuilds or
 * recolors the model and recomputes totalCarCR and totalCustomizationCR. Update compares these
 * with the profile credit each frame to choose between the start button and the reset and buy
 * buttons. StartRacing then starts at once, shows the not-enough-credit panel, or asks for
 * confirmation, and OkConfirmation pays and unlocks before racing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CustomizationUIEventManager : MonoBehaviour
{
    public Transform CarPosition;
    public GameObject Camera;

    public GameObject NormalStatePanel;
    public GameObject ConfirmationStatePanel;
    public GameObject NotEnoughCreditStatePanel;
    public GameObject CarsOfferPanel;

    public GameObject NextCarObj;
    public GameObject PrevCarObj;

    public GameObject StartRaceButton;
    public GameObject BuyCreditPlusButton;
    public GameObject ResetCarButton;

    public Image PowerBar;
    public Image HandlingBar;
    public Image BreakingBar;

    public Text CARRequiredCR;
    public Text CustomizationRequiredCR;

    public Text ConfirmationStateCARCR;
    public Text ConfirmationStateCusCR;

    public Slider SteeringSensitivitySlider;
    public Text SteeringSensitivityValue;

    public Slider RedColorSlider;
    public Slider GreenColorSlider;
    public Slider BlueColorSlider;

    public Text NitroValue;
    public GameObject BuyNitroButton;
    public GameObject BuyNitroTitle;


    private Overtake_GameManager gameManager;
    private Overtake_PlayerCar selectedCar;
    private GameObject selectedCarObj;

    /// <summary>
    /// Set while CreateCarObj pushes the car's stored color into the sliders, so SelectBodyColor
    /// returns early if those value changes trigger it and does not write partly updated values
    /// back.
    /// </summary>
    private bool inTransitionOfCarSetup = false;

    /// <summary>
    /// Credit still needed to unlock the selected car; zero once the profile has it unlocked.
    /// </summary>
    private float totalCarCR;
    /// <summary>
    /// Credit still needed for the current color plus the current engine add-on, counting only the
    /// parts still locked.
    /// </summary>
    private float totalCustomizationCR;

    private GameObject childObj;
    int index;

    /// <summary>
    /// Removes the previous preview model by destroying each child and then the root, and does
    /// nothing before the first model exists. Destroy is deferred to the end of the frame, so
    /// childCount does not shrink while the loop runs.
    /// </summary>
    void DestroyCarObj()
    {
        if (selectedCarObj == null)
        {
            return;
        }

        for (index = 0; index < selectedCarObj.transform.childCount; index++)
        {
            Destroy(selectedCarObj.transform.GetChild(index).gameObject);
        }
        Destroy(selectedCarObj);
    }

    /// <summary>
    /// Rebuilds the preview for selectedCar: spawns its model Yoffset below CarPosition, recolors
    /// it, fills the bars, syncs the sliders and refreshes both credit totals. Bars are fractions
    /// of the manager's maxima, e.g. EnginePower 400 plus an add-on of 50 over MaxHorsePower 700
    /// fills about 0.64.
    /// </summary>
    void CreateCarObj()
    {
        DestroyCarObj();

        selectedCarObj = (GameObject)Instantiate(selectedCar.CarModelPrefeb, new Vector3(this.CarPosition.transform.position.x, this.CarPosition.transform.position.y - selectedCar.Yoffset, this.CarPosition.transform.position.z), this.CarPosition.transform.rotation);

        // Points the car back at its base BodyMaterial, because the new model's renderers still
        // use that material and ApplyBodyColor only recolors renderers that match it.
        selectedCar.ResetMaterial();
        selectedCar.ApplyBodyColor(selectedCarObj);

        PowerBar.fillAmount = (selectedCar.EnginePower + selectedCar.EnginePowerAddOns[selectedCar.SelectedEngineAddOn].PowerAddOnValue) / gameManager.MaxHorsePower;
        BreakingBar.fillAmount = selectedCar.Braking / gameManager.MaxBreakPower;
        HandlingBar.fillAmount = selectedCar.Handling / gameManager.MaxHandling;

        inTransitionOfCarSetup = true;
        RedColorSlider.value = selectedCar.BodyColor.SelectedRedColor;
        GreenColorSlider.value = selectedCar.BodyColor.SelectedGreenColor;
        BlueColorSlider.value = selectedCar.BodyColor.SelectedBlueColor;
        inTransitionOfCarSetup = false;

        UpdateCarRequiredCR();
        UpdateCustomizationRequiredCR();
    }

    /// <summary>
    /// The car's price counts only while the car is locked, and the same figure goes to both the
    /// normal and the confirmation panel.
    /// </summary>
    void UpdateCarRequiredCR()
    {
        totalCarCR = 0;
        if (!gameManager.Profile.IsCarUnlocked(gameManager.SelectedCarIndex))
        {
            totalCarCR = selectedCar.RequiredCredit;
        }

        CARRequiredCR.text = totalCarCR.ToString();
        ConfirmationStateCARCR.text = totalCarCR.ToString();
    }

    /// <summary>
    /// Adds the color price and the selected add-on price, each only if the profile has not
    /// unlocked that exact choice; e.g. a locked color at 500 with an unlocked add-on gives 500.
    /// </summary>
    void UpdateCustomizationRequiredCR()
    {
        totalCustomizationCR = 0;
        if (!gameManager.Profile.IsCarBodyColorUnlocked(gameManager.SelectedCarIndex, selectedCar.BodyColor))
        {
            totalCustomizationCR = selectedCar.BodyColor.CreditRequired;
        }

        if (!gameManager.Profile.IsCarEngineAddOnUnlocked(gameManager.SelectedCarIndex, selectedCar.SelectedEngineAddOn))
        {
            totalCustomizationCR += selectedCar.EnginePowerAddOns[selectedCar.SelectedEngineAddOn].CreditRequired;
        }

        CustomizationRequiredCR.text = totalCustomizationCR.ToString();
        ConfirmationStateCusCR.text = totalCustomizationCR.ToString();
    }

    /// <summary>
    /// Must run after the manager's Awake has set the instance. It fills the nitro and steering
    /// fields before building the model, and skips the steering widgets when either one is
    /// unassigned.
    /// </summary>
    public void Start()
    {
        gameManager = Overtake_GameManager.GetInstance();
        selectedCar = gameManager.Cars[gameManager.SelectedCarIndex];

        // With unlimited nitro the count becomes a label, and the buy controls are hidden.
        if (gameManager.Profile.IsUnlimitedNitroEnable)
        {
            NitroValue.text = "UNLIMITED";
            BuyNitroButton.SetActive(false);
            BuyNitroTitle.SetActive(false);
        }
        else
        {
            NitroValue.text = gameManager.Profile.AvailableNitro.ToString();
        }

        if(this.SteeringSensitivitySlider != null && this.SteeringSensitivityValue != null)
        {
            SteeringSensitivityValue.text = gameManager.Settings.SteeringSensitivity.ToString();
            SteeringSensitivitySlider.value = gameManager.Settings.SteeringSensitivity;
        }

        CreateCarObj();
    }

    /// <summary>
    /// Runs every frame, so the buttons also follow credit added by purchase callbacks without any
    /// explicit refresh.
    /// </summary>
    public void Update()
    {
        if (totalCarCR + totalCustomizationCR > gameManager.Profile.Credit)
        {
            StartRaceButton.SetActive(false);
            ResetCarButton.SetActive(true);
            BuyCreditPlusButton.SetActive(true);
        }
        else
        {
            StartRaceButton.SetActive(true);
            ResetCarButton.SetActive(false);
            BuyCreditPlusButton.SetActive(false);
        }

        // The offer panel shows only on the normal panel, while not all cars are unlocked and the
        // offer is unconsumed; CarsOfferPanel may be left unassigned.
        if ((NormalStatePanel.activeSelf) && (this.CarsOfferPanel != null) &&  (!gameManager.Profile.IsAllCarsUnlocked) && (!gameManager.Profile.IsSuperOfferConsumed))
        {
            this.CarsOfferPanel.SetActive(true);
        }
        else
        {
            if (this.CarsOfferPanel != null)
            {
                this.CarsOfferPanel.SetActive(false);
            }
        }
    }

    public void LoadMainMenu()
    {
        this.gameManager.ShowMainMenu(true);
    }

    public void SelectBodyColor(int colorIndex)
    {
    }

    /// <summary>
    /// Copies the three slider values into the car's body color, recolors the live model, and
    /// reprices the customization.
    /// </summary>
    public void SelectBodyColor()
    {
        if (inTransitionOfCarSetup)
        {
            return;
        }

        selectedCar.BodyColor.SelectedRedColor = RedColorSlider.value;
        selectedCar.BodyColor.SelectedGreenColor = GreenColorSlider.value;
        selectedCar.BodyColor.SelectedBlueColor = BlueColorSlider.value;
        selectedCar.ApplyBodyColor(selectedCarObj);
        UpdateCustomizationRequiredCR();
    }

    /// <summary>
    /// Updates only the power bar and the customization price; the index must be valid for
    /// EnginePowerAddOns or the lookup throws.
    /// </summary>
    public void SelectEnginePower(int enginePowerAddOnIndex)
    {
        selectedCar.SelectedEngineAddOn = enginePowerAddOnIndex;

        PowerBar.fillAmount = (selectedCar.EnginePower + selectedCar.EnginePowerAddOns[enginePowerAddOnIndex].PowerAddOnValue) / gameManager.MaxHorsePower;
        UpdateCustomizationRequiredCR();
    }

    /// <summary>
    /// Wraps forward, e.g. with 5 cars, index 4 advances to 0.
    /// </summary>
    public void SelectNextCar()
    {
        gameManager.SelectedCarIndex += 1;
        if (gameManager.SelectedCarIndex >= gameManager.Cars.Count)
        {
            gameManager.SelectedCarIndex = 0;
        }
        selectedCar = gameManager.Cars[gameManager.SelectedCarIndex];
        CreateCarObj();
    }

    /// <summary>
    /// Wraps backward, so index 0 moves to the last car.
    /// </summary>
    public void SelectPrevCar()
    {
        gameManager.SelectedCarIndex -= 1;
        if (gameManager.SelectedCarIndex < 0)
        {
            gameManager.SelectedCarIndex = gameManager.Cars.Count - 1;
        }
        selectedCar = gameManager.Cars[gameManager.SelectedCarIndex];
        CreateCarObj();
    }

    /// <summary>
    /// When nothing is owed, settings are saved and the race starts; otherwise the combined price
    /// selects the not-enough-credit panel or the confirmation panel, with both amounts refreshed.
    /// </summary>
    public void StartRacing()
    {
        if ((totalCarCR + totalCustomizationCR == 0))
        {
            gameManager.Settings.Save();
            gameManager.StartRacing();
        }
        else if ((totalCarCR + totalCustomizationCR) > gameManager.Profile.Credit)
        {
            NormalStatePanel.SetActive(false);
            ConfirmationStatePanel.SetActive(false);
            NotEnoughCreditStatePanel.SetActive(true);
        }
        else
        {
            NormalStatePanel.SetActive(false);
            ConfirmationStatePanel.SetActive(true);
            NotEnoughCreditStatePanel.SetActive(false);

            ConfirmationStateCARCR.text = totalCarCR.ToString();
            ConfirmationStateCusCR.text = totalCustomizationCR.ToString();
        }
    }

    /// <summary>
    /// Restores the current car's color and add-on from the profile's saved choices, then returns
    /// to car 0 and rebuilds. The restore must come before the index changes, because it reads the
    /// per-car arrays at the current index.
    /// </summary>
    public void ResetCarAndCustomiztion()
    {
        ConfirmationStatePanel.SetActive(false);
        NormalStatePanel.SetActive(true);
        NotEnoughCreditStatePanel.SetActive(false);
        selectedCar.BodyColor.SelectedRedColor = gameManager.Profile.SelectedCarBodyRedColor[gameManager.SelectedCarIndex];
        selectedCar.BodyColor.SelectedGreenColor = gameManager.Profile.SelectedCarBodyGreenColor[gameManager.SelectedCarIndex];
        selectedCar.BodyColor.SelectedBlueColor = gameManager.Profile.SelectedCarBodyBlueColor[gameManager.SelectedCarIndex];
        selectedCar.SelectedEngineAddOn = gameManager.Profile.SelectedCarEngineIndex[gameManager.SelectedCarIndex];

        gameManager.SelectedCarIndex = 0;
        selectedCar = gameManager.Cars[gameManager.SelectedCarIndex];
        CreateCarObj();
    }

    public void CancelConfirmation()
    {
        ConfirmationStatePanel.SetActive(false);
        NotEnoughCreditStatePanel.SetActive(false);
        NormalStatePanel.SetActive(true);
    }

    /// <summary>
    /// Reached from the confirmation panel after StartRacing's credit check; the manager deducts
    /// the price and records the unlocks before the track loads.
    /// </summary>
    public void OkConfirmation()
    {
        gameManager.Settings.Save();
        gameManager.UnlockSelectedCarAndCustomization();
        gameManager.StartRacing();
    }

    /// <summary>
    /// Only switches back to the normal panel.
    /// </summary>
    public void BuyCredit()
    {
        NormalStatePanel.SetActive(true);
        ConfirmationStatePanel.SetActive(false);
        NotEnoughCreditStatePanel.SetActive(false);
    }

    /// <summary>
    /// The profile and the nitro widgets change only inside the success callback, so a failed
    /// purchase leaves everything as it was.
    /// </summary>
    public void BuyNitro()
    {
        if(gameManager == null)
        {
            return;
        }

        gameManager.IAPManager.BuyProduct("com.minefen.overtake.unlimitednitro", delegate(bool success, string msg)
        {
            if(success)
            {
                gameManager.Profile.IsUnlimitedNitroEnable = true;
                gameManager.Profile.Save();

                NitroValue.text = "UNLIMITED";
                BuyNitroButton.SetActive(false);
                BuyNitroTitle.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Changes only the in-memory setting; StartRacing or OkConfirmation writes it out through
    /// Settings.Save.
    /// </summary>
    public void SetSteeringSensitivity()
    {
        SteeringSensitivityValue.text = SteeringSensitivitySlider.value.ToString();
        gameManager.Settings.SteeringSensitivity = SteeringSensitivitySlider.value;
    }

    /// <summary>
    /// On success marks all cars unlocked, adds 50000 credit and saves; Update then hides the offer
    /// panel because IsAllCarsUnlocked is set.
    /// </summary>
    public void BuyAllCars()
    {
        if(gameManager == null)
        {
            return;
        }

        gameManager.IAPManager.BuyProduct("com.minefen.overtake.carsoffer", delegate(bool success, string msg)
        {
            if(success)
            {
                gameManager.Profile.IsAllCarsUnlocked = true;
                gameManager.Profile.Credit += 50000;
                gameManager.Profile.Save();
            }
        });
    }

    /// <summary>
    /// Adds 100000 credit on success; Update re-enables the start button once the totals fit within
    /// the new credit.
    /// </summary>
    public void BuyCreditPlus()
    {
        if (gameManager == null)
        {
            return;
        }

        gameManager.IAPManager.BuyProduct("com.minefen.overtake.creditplus", delegate(bool success, string msg)
        {
            if (success)
            {
                gameManager.Profile.Credit += 100000;
                gameManager.Profile.Save();
            }
        });
    }
}
