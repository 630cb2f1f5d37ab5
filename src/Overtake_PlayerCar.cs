/*
 * Inspector-editable data for one selectable car: prefabs, placement offsets, base stats, price,
 * body color and engine add-ons, with the chosen add-on kept by index. ApplyBodyColor gives each
 * direct child renderer that uses the current body material a new tinted copy. ResetMaterial must
 * be called for each newly spawned model so that matching starts again from BodyMaterial.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Overtake_PlayerCar
{
    public GameObject CarModelPrefeb;
    public float Yoffset = 0f;
    public float DistanceOffset = 0f;
    public float HeightOffset = 0f;
    public GameObject PlayerCarPrefeb;
    public Material BodyMaterial;
    public float EnginePower;
    public float Handling;
    public float Braking;

    public float RequiredCredit = 0;
    public Overtake_CarBodyColor BodyColor;
    public List<Overtake_EnginePowerAddOn> EnginePowerAddOns;
    [HideInInspector]
    public int SelectedEngineAddOn = 0;


    /// <summary>
    /// Throws if SelectedEngineAddOn is outside the EnginePowerAddOns list.
    /// </summary>
    public Overtake_EnginePowerAddOn SelectedPower
    {
        get
        {
            return EnginePowerAddOns[SelectedEngineAddOn];
        }
    }

    public void Reset()
    {
        BodyColor.SelectedRedColor = BodyColor.SelectedGreenColor = BodyColor.SelectedBlueColor = 1.0f;
        SelectedEngineAddOn = 0;
    }

    Material selectedBodyMaterial = null;
    Material tempMaterial = null;

    public void ResetMaterial()
    {
        selectedBodyMaterial = BodyMaterial;
    }
    public void ApplyBodyColor(GameObject carObject)
    {
         if (selectedBodyMaterial == null)
        {
            selectedBodyMaterial = BodyMaterial;
        }

        tempMaterial = new Material(selectedBodyMaterial);
        tempMaterial.SetColor("_Color", BodyColor.BodyColor);


        for (int i = 0; i < carObject.transform.childCount; i++)
        {
            Transform child = carObject.transform.GetChild(i);
            // Only direct children are checked, so body renderers deeper in the hierarchy keep
            // their material.
            if ((child.GetComponent<Renderer>() != null) && child.GetComponent<Renderer>().sharedMaterial == selectedBodyMaterial)
            {
                child.GetComponent<Renderer>().material = tempMaterial;
            }
        }
        // The copy from the previous call is destroyed once replaced, while BodyMaterial itself is
        // kept.
        if (selectedBodyMaterial != BodyMaterial)
        {
            Object.Destroy(selectedBodyMaterial);
        }
        selectedBodyMaterial = tempMaterial;
    }

    public void ApplyEnginePowerAddOn(GameObject carObject)
    {
        // Adds to maxPower on every call, so applying it twice to one object stacks the bonus.
        carObject.GetComponent<Drivetrain>().maxPower += EnginePowerAddOns[SelectedEngineAddOn].PowerAddOnValue;
    }

    public void AppplySteeringSensitivity(GameObject carObject)
    {
        carObject.GetComponent<GI_RaceDriverController>().SteeringSensitivity = Overtake_GameManager.GetInstance().Settings.SteeringSensitivity;
    }


}
