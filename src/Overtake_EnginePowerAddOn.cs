using UnityEngine;

[System.Serializable]
public class Overtake_EnginePowerAddOn
{
    public float PowerAddOnValue;
    public float CreditRequired;
}
