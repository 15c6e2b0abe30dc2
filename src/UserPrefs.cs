/*
 * Keeps the player's saved progress in static fields. The static constructor loads them from
 * PlayerPrefs on first use, and Save writes back every loaded field and then flushes. Arrays are
 * stored as comma-joined ints, and booleans as 1 or 0. isNewEpisodeUnlocked,
 * unlockedEpisodeNumber, passengerStatus and parkingLotLoadingValue are neither loaded nor saved.
 */
using UnityEngine;

/// <summary>
/// The player's progress and settings. Read from PlayerPrefs on first use; Save writes them back.
/// </summary>
public static class UserPrefs
{
    /// <summary>
    /// These fix the array lengths: 10 vehicle flags, 2 episode entries and stars for 16 levels.
    /// </summary>
    const int vehicleCount = 10;
    const int episodeCount = 2;
    const int levelCount = 16;

    public static int totalCoins;
    public static int currentVehicle;
    public static bool[] vehicleUnlockArray;
    public static int currentLevel;
    public static int currentEpisode;
    public static int[] unlockLevelsArrays;
    public static bool[] episodeUnlockArray;
    public static bool isNewEpisodeUnlocked;
    public static int unlockedEpisodeNumber;
    public static int[] starsAgainstLevel;
    public static bool isSound;
    public static int passengerStatus;
    public static int parkingLotLoadingValue;

    static UserPrefs()
    {
        Load();
    }

    /// <summary>
    /// A value never saved gets its default: bus 1 unlocked and chosen, level 1 of episode 1, sound on.
    /// </summary>
    public static void Load()
    {
        totalCoins = PlayerPrefs.GetInt("totalCoins", 0);
        currentVehicle = PlayerPrefs.GetInt("currentVehicle", 1);
        // When nothing is saved, only vehicle 0 is unlocked, because ReadInts gives {1, 0, …} and
        // only 1 maps to true.
        vehicleUnlockArray = ToBools(ReadInts("vehicleUnlockArray", vehicleCount, 1));
        currentLevel = PlayerPrefs.GetInt("currentLevel", 1);
        currentEpisode = PlayerPrefs.GetInt("currentEpisode", 1);
        unlockLevelsArrays = ReadInts("unlockLevelsArrays", episodeCount, 1);
        episodeUnlockArray = ToBools(ReadInts("episodeUnlockArray", episodeCount, 1));
        starsAgainstLevel = ReadInts("starsAgainstLevel", levelCount, 0);
        isSound = PlayerPrefs.GetInt("isSound", 1) == 1;
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("totalCoins", totalCoins);
        PlayerPrefs.SetInt("currentVehicle", currentVehicle);
        // Booleans become 1 or 0, the same form that ToBools reads back.
        WriteInts("vehicleUnlockArray", System.Array.ConvertAll(vehicleUnlockArray, unlocked => unlocked ? 1 : 0));
        PlayerPrefs.SetInt("currentLevel", currentLevel);
        PlayerPrefs.SetInt("currentEpisode", currentEpisode);
        WriteInts("unlockLevelsArrays", unlockLevelsArrays);
        WriteInts("episodeUnlockArray", System.Array.ConvertAll(episodeUnlockArray, unlocked => unlocked ? 1 : 0));
        WriteInts("starsAgainstLevel", starsAgainstLevel);
        PlayerPrefs.SetInt("isSound", isSound ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// An array is saved as one comma separated string; unsaved, its first entry is firstValue and the rest 0.
    /// </summary>
    static int[] ReadInts(string key, int length, int firstValue)
    {
        // length must be at least 1, because entry 0 is always set.
        int[] values = new int[length];
        values[0] = firstValue;
        if (PlayerPrefs.HasKey(key))
        {
            // Saved "3,1" for two entries gives {3, 1}. Saved "5" gives {5, 0}, and extra entries
            // past length are ignored.
            string[] saved = PlayerPrefs.GetString(key).Split(',');
            for (int i = 0; i < length && i < saved.Length; i++)
            {
                // An entry that fails to parse becomes 0, not firstValue, because TryParse writes
                // 0 on failure.
                int.TryParse(saved[i], out values[i]);
            }
        }
        return values;
    }

    static void WriteInts(string key, int[] values)
    {
        PlayerPrefs.SetString(key, string.Join(",", values));
    }

    static bool[] ToBools(int[] values)
    {
        // Only exactly 1 counts as true, and any other number is false.
        return System.Array.ConvertAll(values, value => value == 1);
    }
}
