/*
 * Holds a player's credit, XP, owned cars with per-car customization indexes, unlocks and race
 * statistics, and stores them in one binary file. LoadProfile is the entry point. On first run it
 * creates the directory and a default one-car profile; otherwise Load reads the fields back in
 * exactly the order WriteData writes them. Most values are stored as Base64 of their ASCII text,
 * but some list counts, the statistics and the competitor pairs are raw integers, so WriteData and
 * Load must always change together. The unlock methods spend credit, record the index and save at
 * once, and the lock checks scan the unlocked lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;

[Serializable]
public class PlayerProfile
{
    /// <summary>
    /// The two strings are joined directly, so filePath must end with a separator.
    /// </summary>
    private string filePath = "/sdcard/vscarracing/";
    private string fileName = "gamedatav1.dat";

    public string Name = "New Player";

    public bool ProEnabled;
    public bool AdsFree;

    public int XP;
    public int Credit;

    /// <summary>
    /// Only Load sets this, from the stored count. Create and WriteData use OwnCarIndex.Count
    /// instead, so it stays 1 until a profile is loaded.
    /// </summary>
    public int CarsOwnedCount = 1;
    public List<int> OwnCarIndex = new List<int>();         // Contain Indexes of cars owned by player
    public List<int> CarBodySkinIndex = new List<int>();    // Body skin index for each car. Make sure it has same size as OwnCarIndex
    public List<int> CarBodyColorIndex = new List<int>();   // Body color index. Same like skin
    public List<int> CarRimSkinIndex = new List<int>();     // Right skin of Body skin
    public List<int> CarRimColorIndex = new List<int>();
    public List<int> CarGlassSkinIndex = new List<int>();
    public List<int> CarGlassColorIndex = new List<int>();

    public int SelectedCarIndex;

  public  List<int> UnlockedChallengedIndex = new List<int>();
  public  List<int> CurrentChallengePlacements = new List<int>();
  public int CurrentChallengeIndex;
  public int CurrentStageIndex;

    public List<GI_RaceCompetitor> RaceCompetitors = new List<GI_RaceCompetitor>();

    public List<int> UnlockedTrackIndex = new List<int>();

    public int RaceCount;
    public int ChallengeCount;
    public int FirstInRaceCount;
    public int SecondInRaceCount;
    public int ThirdInRaceCount;

    public int FirstInTournamentCount;
    public int SecondInTournamentCount;
    public int ThirdInTournamentCount;

    /// <summary>
    /// Competitor count read from the file, which can differ from RaceCompetitors.Count.
    /// </summary>
    public int CurrentCompititorsCount;

   



    /// <summary>
    /// Loop index shared by WriteData, Load, IsTrackLocked and IsChallengeLocked. Each loop resets
    /// it, so none of these methods may run inside another's loop.
    /// </summary>
    private int counter;
    private int lstLength;

    /// <summary>
    /// When the file exists, returns Load's result. When the directory or file is missing, it
    /// writes a fresh default profile and returns true. Call this before relying on any field,
    /// which otherwise holds only its initializer value.
    /// </summary>
    public bool LoadProfile()
    {
        if (Directory.Exists(filePath))
        {
            if (File.Exists(filePath + fileName))
            {
                return Load();
            }
            else
            {
                return Create();
            }
        }
        else
        {
            Directory.CreateDirectory(filePath);
            return Create();
        }
    }

    /// <summary>
    /// FileMode.Create replaces any existing file. Exceptions from opening or writing are not
    /// caught here and reach the caller; the method returns true whenever it completes.
    /// </summary>
    public bool SaveProfile()
    {

        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath + fileName, FileMode.Create)))
        {
            WriteData(writer);
        }
        return true;
    }

    /// <summary>
    /// Builds the starting profile: one owned car, index 0, with customization index 0 in each
    /// per-car list, then writes it. Only OwnCarIndex is cleared first and the other lists are
    /// appended to, so their lengths match it only when they start empty, as on a new instance.
    /// </summary>
    private bool Create()
    {
        OwnCarIndex.Clear();
        OwnCarIndex.Add(0);
        CarBodySkinIndex.Add(0);
        CarBodyColorIndex.Add(0);
        CarRimSkinIndex.Add(0);
        CarRimColorIndex.Add(0);
        CarGlassSkinIndex.Add(0);
        CarGlassColorIndex.Add(0);

        using (BinaryWriter writer = new BinaryWriter(File.Open(filePath + fileName, FileMode.Create)))
        {
            WriteData(writer);
        }
        return true;
    }
    /// <summary>
    /// Writes fields in a fixed order that Load reads back one for one. Name is a plain
    /// length-prefixed string. Other values go through EncryptedText: for example, Credit 250
    /// becomes the text "250" and is stored as "MjUw".
    /// </summary>
    private void WriteData(BinaryWriter writer)
    {
        writer.Write(Name);

        writer.Write(EncryptedText(ProEnabled.ToString()));
        writer.Write(EncryptedText(AdsFree.ToString()));
        writer.Write(EncryptedText(Credit.ToString()));
        writer.Write(EncryptedText(XP.ToString()));

        // The car count is written once, and all seven per-car loops below run to
        // OwnCarIndex.Count. Every customization list therefore needs at least that many entries,
        // or indexing throws.
        writer.Write(EncryptedText(OwnCarIndex.Count.ToString()));
        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(OwnCarIndex[counter].ToString()));

        }

        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(CarBodySkinIndex[counter].ToString()));

        }
        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(CarBodyColorIndex[counter].ToString()));

        }
        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(CarRimSkinIndex[counter].ToString()));

        }
        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(CarRimColorIndex[counter].ToString()));

        }
        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(CarGlassSkinIndex[counter].ToString()));

        }
        for (counter = 0; counter < OwnCarIndex.Count; counter++)
        {
            writer.Write(EncryptedText(CarGlassColorIndex[counter].ToString()));

        }
        writer.Write(EncryptedText(SelectedCarIndex.ToString()));
       
        // This count is a raw Int32, unlike the encoded car count, because Load reads it back with
        // ReadInt32.
        writer.Write(UnlockedChallengedIndex.Count);
        for (counter = 0; counter < UnlockedChallengedIndex.Count; counter++)
        {
            writer.Write(EncryptedText(UnlockedChallengedIndex[counter].ToString()));
        }

        writer.Write(EncryptedText(CurrentChallengeIndex.ToString()));
        writer.Write(EncryptedText(CurrentStageIndex.ToString()));
        // Placements have no stored count. Exactly CurrentStageIndex entries are written, and Load
        // uses the stage index it has just read to read the same number back; stage 3, for
        // example, writes placements 0 to 2.
        for (counter = 0; counter < CurrentStageIndex; counter++)
        {
            writer.Write(EncryptedText(CurrentChallengePlacements[counter].ToString()));
        }


        writer.Write(UnlockedTrackIndex.Count);
        for (counter = 0; counter < UnlockedTrackIndex.Count; counter++)
        {
            writer.Write(EncryptedText(UnlockedTrackIndex[counter].ToString()));
        }

        writer.Write(RaceCount);
        writer.Write(ChallengeCount);

        writer.Write(FirstInRaceCount);
        writer.Write(SecondInRaceCount);
        writer.Write(ThirdInRaceCount);

        writer.Write(FirstInTournamentCount);
        writer.Write(SecondInTournamentCount);
        writer.Write(ThirdInTournamentCount);

        // Stored as a count followed by ID and TournamentPoints pairs, which Load reads with
        // ReadInt32.
        writer.Write(RaceCompetitors.Count);
        foreach (GI_RaceCompetitor comp in RaceCompetitors)
        {
            writer.Write(comp.ID);
            writer.Write(comp.TournamentPoints);
        }

    }

    /// <summary>
    /// If reading or parsing throws, the exception is logged and the method returns false; fields
    /// already read keep their new values. An exception from File.Open is outside the try and
    /// propagates to the caller.
    /// </summary>
    private bool Load()
    {
        using (BinaryReader reader = new BinaryReader(File.Open(filePath + fileName, FileMode.Open)))
        {

            try
            {
                Name = reader.ReadString();


                // Convert.ToBoolean accepts the "True"/"False" text that bool.ToString produced.
                ProEnabled = Convert.ToBoolean(DecryptedText(reader.ReadString()));
                AdsFree = Convert.ToBoolean(DecryptedText(reader.ReadString()));
                Credit = Convert.ToInt32(DecryptedText(reader.ReadString()));
                XP = Convert.ToInt32(DecryptedText(reader.ReadString()));

                // This decoded count drives all seven per-car loops, so the rebuilt lists all get
                // the same length.
                CarsOwnedCount = Convert.ToInt32(DecryptedText(reader.ReadString()));
                OwnCarIndex.Clear();
                for (counter = 0; counter < CarsOwnedCount; counter++)
                {
                    OwnCarIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                CarBodySkinIndex.Clear();
                CarBodyColorIndex.Clear();
                for (counter = 0; counter < CarsOwnedCount;counter++)
                {
                    CarBodySkinIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                for (counter = 0; counter < CarsOwnedCount; counter++)
                {
                    CarBodyColorIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                CarRimColorIndex.Clear();
                CarRimSkinIndex.Clear();
                for (counter= 0; counter< CarsOwnedCount; counter++)
                {
                    CarRimSkinIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                for (counter= 0; counter< CarsOwnedCount; counter++)
                {
                    CarRimColorIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                CarGlassColorIndex.Clear();
                CarGlassSkinIndex.Clear();
                for (counter= 0; counter< CarsOwnedCount; counter++)
                {
                    CarGlassSkinIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                for (counter= 0; counter< CarsOwnedCount; counter++)
                {
                    CarGlassColorIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }

                SelectedCarIndex = Convert.ToInt32(DecryptedText(reader.ReadString()));

                lstLength = reader.ReadInt32();
                UnlockedChallengedIndex.Clear();
                for (counter = 0; counter < lstLength; counter++)
                {
                    UnlockedChallengedIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }

                CurrentChallengeIndex = Convert.ToInt32(DecryptedText(reader.ReadString()));
                // The stage index read here is also the number of placement entries that follow.
                CurrentStageIndex = Convert.ToInt32(DecryptedText(reader.ReadString()));
                CurrentChallengePlacements.Clear();
                for (counter = 0; counter < CurrentStageIndex; counter++)
                {
                    CurrentChallengePlacements.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }
                lstLength = reader.ReadInt32();
                UnlockedTrackIndex.Clear();
                for (counter = 0; counter < lstLength; counter++)
                {
                    UnlockedTrackIndex.Add(Convert.ToInt32(DecryptedText(reader.ReadString())));
                }


                RaceCount = reader.ReadInt32();
                ChallengeCount = reader.ReadInt32();

                FirstInRaceCount = reader.ReadInt32();
                SecondInRaceCount = reader.ReadInt32();
                ThirdInRaceCount = reader.ReadInt32();

                FirstInTournamentCount = reader.ReadInt32();
                SecondInTournamentCount = reader.ReadInt32();
                ThirdInTournamentCount = reader.ReadInt32();

                CurrentCompititorsCount = reader.ReadInt32();

                // Updates points only for competitors already in RaceCompetitors with a matching
                // ID. IDs not in the list are read and dropped, and the list never grows, so it
                // must be filled before loading.
                for (counter = 0; counter < CurrentCompititorsCount; counter++)
                {
                    int id = reader.ReadInt32();
                    int points = reader.ReadInt32();
                    for (int i = 0; i < RaceCompetitors.Count; i++)
                    {
                        if (id == RaceCompetitors[i].ID)
                        {
                            RaceCompetitors[i].TournamentPoints = points;
                        }
                    }
                }
                
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                return false;
            }


        }
        return true;
    }


    /// <summary>
    /// Returns the Base64 form of the text's ASCII bytes, and DecryptedText reverses it. Only
    /// number and True/False text passes through here, all of it ASCII.
    /// </summary>
    private string EncryptedText(string text)
    {
        return System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(text));
    }

    /// <summary>
    /// FromBase64String throws FormatException on malformed input, and Load's catch turns that into
    /// a false result.
    /// </summary>
    private string DecryptedText(string text)
    {
        return System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(text));
    }


    /// <summary>
    /// Changes credit in memory only: nothing is saved, and a negative amount lowers the balance.
    /// </summary>
    public void AddCredit(int newCredit)
    {
        Credit += newCredit;
    }



    /// <summary>
    /// Linear search that returns false on the first match and true when there is none, so with an
    /// empty list every track reports locked.
    /// </summary>
    public bool IsTrackLocked(int trackIndex)
    {
        for (counter = 0; counter < UnlockedTrackIndex.Count; counter++)
        {
            if (UnlockedTrackIndex[counter] == trackIndex)
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Same search as IsTrackLocked, over UnlockedChallengedIndex.
    /// </summary>
    public bool IsChallengeLocked(int challengeIndex)
    {
        for (counter = 0; counter < UnlockedChallengedIndex.Count; counter++)
        {
            if (UnlockedChallengedIndex[counter] == challengeIndex)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// When credit is short it logs an error and changes nothing; for example, Credit 300 against
    /// 500 is refused. Otherwise, say Credit 500 against 300, it leaves 200, appends the index
    /// without a duplicate check and saves. If saving throws, the exception is caught and logged,
    /// but the deducted credit and added index stay in memory.
    /// </summary>
    public void UnlockTrack(int trackIndex, int requiredCredit)
    {
        try
        {
            if (requiredCredit > Credit)
            {
                Debug.LogError("Required can't be more than current credit. MethodName: UnlockTrack");
                return;
            }

            Credit = Credit - requiredCredit;

            UnlockedTrackIndex.Add(trackIndex);

            if (SaveProfile())
                return;
            else
                Debug.LogError("Unable to save profile.");

        }
        catch (Exception exp)
        {
            Debug.LogError("Error Occoured inside method UnloackTrack. Error Msg: " + exp.Message);
        }
    }

    /// <summary>
    /// Same flow as UnlockTrack, but records the index in UnlockedChallengedIndex.
    /// </summary>
    public void UnlockChallenge(int challengeIndex, int requiredCredit)
    {
        try
        {
            if (requiredCredit > Credit)
            {
                Debug.LogError("Required can't be more than current credit. MethodName: UnlockChallenge");
                return;
            }

            Credit = Credit - requiredCredit;

            UnlockedChallengedIndex.Add(challengeIndex);

            if (SaveProfile())
                return;
            else
                Debug.LogError("Unable to save profile.");

        }
        catch (Exception exp)
        {
            Debug.LogError("Error Occoured inside method UnloackChallenge. Error Msg: " + exp.Message);
        }
    }
} 
