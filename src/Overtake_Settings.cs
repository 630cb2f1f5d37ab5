/*
 * Holds player settings and per-install flags and saves them to their own binary file, in the same
 * way as the profile. Load and Save walk the same fixed field order. The run count and each flag
 * go through Overtake_Encryption as strings, while sensitivity, volume, quality and the three ad
 * network names are stored raw. The camera values are not part of the file, so Load leaves them
 * unchanged.
 */
using UnityEngine;
using System;
using System.IO;


[Serializable]
public  class Overtake_Settings
{
    public int RunCount;

    /// <summary>
    /// These defaults stay in force on a first run, because Load returns false without touching any
    /// field when no file exists.
    /// </summary>
    public float SteeringSensitivity = 90f;

    public float SoundVolume = 1f;

    public int GraphicsQuality;

    public bool IsAdsFree;

    public string LastBannerAdNetwork = String.Empty;

    public string LastInterstitialAdNetwork = String.Empty;

    public string LastVideoAdNetwork = String.Empty;

    public float MaxFov = 90f;

    public float CamDistance = 5.5f;

    public float CamHeight = 1.5f;

    public float FOVRatio = 0.1f;

    public bool IsLikedUs;

    public bool IsFollowUs;

    public bool IsPlusUs;

    public bool IsSubscribedToUs;

    public bool IsVisitedUs;

    int index;

    /// <summary>
    /// filePath is joined to fileName by plain concatenation, so it must end with a separator.
    /// </summary>
    public string filePath = "/sdcard/oblavan/";
    public string fileName = "settings_v1.0.0.dat";

    public bool Exists()
    {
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
            try
            {
                // Reads must follow Save's order exactly. A mismatch either throws, which is
                // logged and returns false, or quietly assigns values to the wrong fields.
                RunCount = Convert.ToInt32(Overtake_Encryption.DecryptedText(reader.ReadString()));
                SteeringSensitivity = reader.ReadSingle();
                SoundVolume = reader.ReadSingle();
                GraphicsQuality = reader.ReadInt32();
                IsAdsFree = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                LastBannerAdNetwork = reader.ReadString();
                LastInterstitialAdNetwork = reader.ReadString();
                LastVideoAdNetwork = reader.ReadString();
                IsLikedUs = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsFollowUs = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsPlusUs = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsSubscribedToUs = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
                IsVisitedUs = Convert.ToBoolean(Overtake_Encryption.DecryptedText(reader.ReadString()));
            }
            catch (Exception errors)
            {
                Debug.LogError("Unable to load settings.Error: " + errors.Message);
                return false;
            }
        }
        return true;
    }


    public bool Save()
    {
        if (!Directory.Exists(filePath))
        {
            // The directory is created on demand, and FileMode.Create truncates any existing
            // settings file.
            Directory.CreateDirectory(filePath);
        }

        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath + fileName, FileMode.Create)))
        {
            try
            {
                writer.Write(Overtake_Encryption.EncryptedText(RunCount.ToString()));
                writer.Write(SteeringSensitivity);
                writer.Write(SoundVolume);
                writer.Write(GraphicsQuality);
                writer.Write(Overtake_Encryption.EncryptedText(IsAdsFree.ToString()));
                // BinaryWriter.Write(string) throws on null, so the ad network names must not be
                // null when saving; their String.Empty initializers cover this until something
                // assigns null.
                writer.Write(LastBannerAdNetwork);
                writer.Write(LastInterstitialAdNetwork);
                writer.Write(LastVideoAdNetwork);
                writer.Write(Overtake_Encryption.EncryptedText(IsLikedUs.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsFollowUs.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsPlusUs.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsSubscribedToUs.ToString()));
                writer.Write(Overtake_Encryption.EncryptedText(IsVisitedUs.ToString()));
            }
            catch(Exception errors) {
                Debug.LogError("Unable to save settings. Error: "+errors.Message);
                return false;
            }
        }
        return true;
    }
}
