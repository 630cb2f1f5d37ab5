using UnityEngine;

[System.Serializable]
public class Overtake_CarBodyColor
{
    public float SelectedRedColor = 1.0f;
    public float SelectedGreenColor = 1.0f;
    public float SelectedBlueColor = 1.0f;
    public float CreditRequired;

    public Color BodyColor
    {
        get
        {
            return new Color(SelectedRedColor, SelectedGreenColor, SelectedBlueColor);
        }
    }
}
