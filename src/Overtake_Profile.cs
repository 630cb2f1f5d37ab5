/*
 * Holds the player's progress and car customisation and persists them to one binary file. Save
 * writes every field in a fixed order. Numbers, flags and unlocked-car ids are written as strings
 * from Overtake_Encryption.EncryptedText, while colours, glass and engine indices and track ids
 * are written raw. Load reads back in exactly the same order, so a new field has to go at the same
 * spot in both. The Is... queries answer unlock checks from the loaded lists, and
 * UpdateCreditAndXP adds a finished run to the totals and saves at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

[Serializable]
public class Overtake_Profile
{
    public string PlayerName;

    public float Credit;

    public float XP;

    public float TotalDistance;

    public float TotalTime;

    public float TotalOvertakes;

    public float MaxSpeed;

    /// <summary>
    /// Ids of bought cars. Load clears and refills this list in place, so it must be non-null
    /// before Load is called; the same holds for every list below.
    /// </summary>
    public List<int> UnlockedCars;

    /// <summary>
    /// Per-car body colour components, indexed by car. All three lists must be the same length,
    /// because Save writes only the red count and uses it for all three loops.
    /// </summary>
    public List<float> SelectedCarBodyRedColor;
    public List<float> SelectedCarBodyGreenColor;
    public List<float> SelectedCarBodyBlueColor;

    /// <summary>
    /// Per-car glass colour index and engine add-on index, indexed by car.
    /// </summary>
    public List<int> SelectedCarGlassColorIndex;
    public List<int> SelectedCarEngineIndex;
    public int SelectedCarIndex;


    public List<int> UnlockedTracks;

    public bool IsAllTracksUnlocked;
    public bool IsAllCarsUnlocked;
    public bool IsSuperOfferConsumed;
    public bool IsUnlimitedNitroEnable;

    /// <summary>
    /// Loop counters shared by all the methods, so one instance must not be used from several
    /// threads at once.
    /// </summary>
    int icounter;
    int index;

    /// <summary>
    /// Starts at 1 for a fresh profile; Load overwrites it when a file exists.
    /// </summary>
    public int AvailableNitro = 1;

    /// <summary>
    /// Directory and file name are joined by plain concatenation, so filePath must end with a
    /// separator.
    /// </summary>
    public string filePath = "/sdcard/oblavan/";
    public string fileName = "profile_v1.dat";

    public bool Exists()
    {
        // Both the directory and the file must exist. This lets Load return false on a first run
        // instead of throwing.
        if (!Directory.Exists(filePath))
            return false;

        if (!File.Exists(filePath + fileName))
            return false;

        return true;
    }

    public bool Load()
    {
        if (!Exists())
            return false;
        
        using (BinaryReader reader = new BinaryReader(File.Open(filePath + fileName, FileMode.Open)))
        {
            // Only errors raised while reading are caught here. On failure Load returns false,
            // with the fields read so far already overwritten and the rest left as they were.
            try
            {
                PlayerName = reader.ReadString();
                // Values are parsed with Convert and were written with ToString, and both use the
                // current culture, so the number format must match between save and load.
                Credit = Convert.ToSingle(Overtake_Encryption.DecryptedText(reader.ReadString()));
                XP = Convert.ToSingle(Overtake_Encryption.DecryptedText(reader.ReadString()));
                TotalDistance = Convert.ToSingle(Overtake_Encryption.DecryptedText(reader.ReadString()));
                TotalTime = Convert.ToSingle(Overtake_Encryption.DecryptedText(reader.ReadString()));
                TotalOvertakes = Convert.ToSingle(Overtake_Encryption.DecryptedText(reader.ReadString()));
                MaxSpeed = Convert.ToSingle(Overtake_Encryption.DecryptedText(reader.ReadString()));
                icounter = reader.ReadInt32();
                UnlockedCars.Clear();
                for (index = 0; index < icounter; index++)
                {
                    UnlockedCars.Add(Convert.ToInt32(Overtake_Encryption.DecryptedText(reader.ReadString())));
                }
                // One count comes before the three colour blocks, which are read red, then green,
                // then blue, as Save writes them.
                icounter = reader.ReadInt32();
                SelectedCarBodyRedColor.Clear();
                for (index = 0; index < icounter; index++)
                {
                    SelectedCarBodyRedColor.Add(reader.ReadSingle());
                }

                SelectedCarBodyGreenColor.Clear();
                for (index = 0; index < icounter; index++)
                {
                    SelectedCarBodyGreenColor.Add(reader.ReadSingle());
                }

                SelectedCarBodyBlueColor.Clear();
                for (index = 0; index < icounter; index++)
                {
                    SelectedCarBodyBlueColor.Add(reader.ReadSingle());
                }

                icounter = reader.ReadInt32();
                SelectedCarGlassColorIndex.Clear();
                for (index = 0; index < icounter; index++)
                {
                    SelectedCarGlassColorIndex.Add(reader.ReadInt32());
                }

                icounter = reader.ReadInt32();
                SelectedCarEngineIndex.Clear();
                for (index = 0; index < icounter; index++)
                {
                    SelectedCarEngineIndex.Add(reader.ReadInt32());
                }
                SelectedCarIndex = Convert.ToInt32(Overtake_Encryption.DecryptedText(reader.ReadString()));

                icounter = reader.ReadInt32();
                UnlockedTracks.Clear();
                for (index = 0; index < icounter; index++)
                {
                    UnlockedTracks.Add(reader.ReadInt32());
                }

                // Flags were stored as bool.ToString text, which Convert.ToBoolean parses after
                // decryption.
                IsAllTracksUnlocked = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsAllCarsUnlocked = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsSuperOfferConsumed = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsUnlimitedNitroEnable = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                AvailableNitro = Convert.ToInt32(Overtake_Encryption.DecryptedText(reader.ReadString()));
            }
            catch (Exception errors)
            {
                Debug.LogError("Unable to load user profile." + errors.Message);
                return false;
            }
        }
        return true;
    }

    public bool Save()
    {
        if (!Directory.Exists(filePath))
        {
            // Creating the directory lets a first Save succeed; FileMode.Create truncates any
            // existing file.
            Directory.CreateDirectory(filePath);
        }
        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath + fileName, FileMode.Create)))
        {
            try
            {
                writer.Write(PlayerName);
                // The write order here must stay in step with Load, field for field.
                writer.Write(Overtake_Encryption.EncryptedText(Credit.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(XP.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(TotalDistance.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(TotalTime.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(TotalOvertakes.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(MaxSpeed.ToString()));

                writer.Write(UnlockedCars.Count);
                for (index = 0; index < UnlockedCars.Count; index++)
                {
                    writer.Write(Overtake_Encryption.EncryptedText(UnlockedCars[index].ToString()));
                }
                writer.Write(SelectedCarBodyRedColor.Count);
                for (index = 0; index < SelectedCarBodyRedColor.Count; index++)
                {
                    writer.Write(SelectedCarBodyRedColor[index]);
                }
                // The green and blue loops use the red count. A shorter green or blue list throws,
                // which the catch logs and turns into false, leaving the file only partly written.
                for (index = 0; index < SelectedCarBodyRedColor.Count; index++)
                {
                    writer.Write(SelectedCarBodyGreenColor[index]);
                }
                for (index = 0; index < SelectedCarBodyRedColor.Count; index++)
                {
                    writer.Write(SelectedCarBodyBlueColor[index]);
                }

                writer.Write(SelectedCarGlassColorIndex.Count);
                for (index = 0; index < SelectedCarGlassColorIndex.Count; index++)
                {
                    writer.Write(SelectedCarGlassColorIndex[index]);
                }
                writer.Write(SelectedCarEngineIndex.Count);
                for (index = 0; index < SelectedCarEngineIndex.Count; index++)
                {
                    writer.Write(SelectedCarEngineIndex[index]);
                }
                writer.Write(Overtake_Encryption.EncryptedText(SelectedCarIndex.ToString()));


                writer.Write(UnlockedTracks.Count);
                for (index = 0; index < UnlockedTracks.Count; index++)
                {
                    writer.Write(UnlockedTracks[index]);
                }
                writer.Write(Overtake_Encryption.EncryptedText(IsAllTracksUnlocked.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsAllCarsUnlocked.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsSuperOfferConsumed.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsUnlimitedNitroEnable.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(AvailableNitro.ToString()));
            }
            catch (Exception errors) {
                Debug.LogError("Unable to save player profile.Error: " + errors.Message);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true for any index once IsAllTracksUnlocked is set; otherwise it does a linear
    /// search of UnlockedTracks.
    /// </summary>
    public bool IsTrackUnlocked(int TrackIndex)
    {
        if (IsAllTracksUnlocked)
            return true;

        for (index=0;index<UnlockedTracks.Count;index++)
        {
            if (UnlockedTracks[index] == TrackIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Same rule for cars: the all-cars flag wins, otherwise a linear search of UnlockedCars.
    /// </summary>
    public bool IsCarUnlocked(int carIndex)
    {
        if (IsAllCarsUnlocked)
            return true;
        
        for (index = 0; index < UnlockedCars.Count; index++)
        {
            if (UnlockedCars[index] == carIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True with unlimited nitro or a positive AvailableNitro; a count of zero or below gives
    /// false.
    /// </summary>
    public bool IsNitroAvailable()
    {
        if (IsUnlimitedNitroEnable)
            return true;

        if (AvailableNitro > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Compares the stored colour for the car with bodyColor, component by component, using exact
    /// float equality. A car index past the red list returns false.
    /// </summary>
    public bool IsCarBodyColorUnlocked(int carIndex, Overtake_CarBodyColor bodyColor)
    {
        if (carIndex >= SelectedCarBodyRedColor.Count)
            return false;

        if (SelectedCarBodyRedColor[carIndex] == bodyColor.SelectedRedColor
            && SelectedCarBodyGreenColor[carIndex] == bodyColor.SelectedGreenColor
            && SelectedCarBodyBlueColor[carIndex] == bodyColor.SelectedBlueColor)
            return true;

        return false;
    }

    /// <summary>
    /// True only when the car's stored engine index equals engineAddOnIndex; a car index past the
    /// list returns false.
    /// </summary>
    public bool IsCarEngineAddOnUnlocked(int carIndex, int engineAddOnIndex)
    {
        if (carIndex >= SelectedCarEngineIndex.Count)
            return false;

        if (SelectedCarEngineIndex[carIndex] == engineAddOnIndex)
            return true;

        return false;
    }

    /// <summary>
    /// Rewards scale with average speed times distance. With distance 2 and time 100, distance *
    /// 1000 / time is 20, which gives 40 credits and 80 XP. Both rewards are truncated to whole
    /// numbers before they are added. MaxSpeed is replaced rather than compared, and the profile is
    /// saved straight away.
    /// </summary>
    public void UpdateCreditAndXP(float time,float distance,float overTakes,float maxSpeed)
    {
        float rewardCoins= ((distance * 1000 / time)*distance);
        float rewardXP = ((distance * 1000 / time) * distance * 2);

        Credit += (int)rewardCoins;
        XP += (int)rewardXP;
        TotalDistance += distance;
        TotalTime += time;
        TotalOvertakes += overTakes;
        MaxSpeed = maxSpeed;
        Save();
    }
}
