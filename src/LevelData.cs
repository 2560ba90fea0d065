/*
 * Holds one level's identity and target times, and stores the player's progress in Prefs under
 * keys built from the level's file name. The constructor fixes the key names and fills in missing
 * targets. Each progress property reads or writes Prefs on every access, so nothing is cached and
 * the counters are read-modify-write. Rank compares the stored best time against three target
 * thresholds.
 */
using UnityEngine;

[System.Serializable]
public class LevelData {
    private string filename = string.Empty;

        private string mUnlockedString;
        private string mTimeString;
        private string mPlayTimeString;
        private string mTealDeathsString;
        private string mOrangeDeathsString;
        private string mCompleteString;
        private string mPlayString;

    public LevelData(string name, int stage, int number, float targetS = 30f, float targetA = 0f, float targetB = 0f)
    {
        filename = name;
        // A level named NO_LEVEL gets its stage and number appended, so stage 2 number 3 becomes
        // NO_LEVEL_2x3 and its keys do not collide with other such levels.
        if (filename == "NO_LEVEL")
        {
            filename += "_" + stage + "x" + number;
        }
        levelStage = stage;
        levelNumber = number;
        targetTimeS = targetS;
        targetTimeA = targetA;
        targetTimeB = targetB;

        // A zero argument means no target was given. With the default arguments, S is 30, A
        // becomes 35 and B becomes 55.
        if(targetA == 0f)
            targetTimeA = targetTimeS + 5f;
        if (targetB == 0f)
            targetTimeB = targetTimeA + 20f;

        // Each key is a prefix plus the file name: file name L1 gives T_L1 for the best time and
        // DEATH_ORANGE_L1 for orange deaths. Renaming a level's file name orphans its saved
        // progress.
        mUnlockedString = UNLOCKED_PREFIX + filename;
        mTimeString = TIME_PREFIX + filename;
        mPlayTimeString = PLAYTIME_PREFIX + filename;
        mOrangeDeathsString = DEATHS_PREFIX + ORANGE_PREFIX + filename;
        mTealDeathsString = DEATHS_PREFIX + TEAL_PREFIX + filename;
        mCompleteString = COMPLETE_PREFIX + filename;
        mPlayString = PLAY_PREFIX + filename;

        Debug.Log("Added level " + name + " " + FormattedLevelString);
    }

    private const string UNLOCKED_PREFIX = "U_";
    private const string TIME_PREFIX = "T_";
    private const string PLAYTIME_PREFIX = "PT_";
    private const string DEATHS_PREFIX = "DEATH_";
    private const string TEAL_PREFIX = "TEAL_";
    private const string ORANGE_PREFIX = "ORANGE_";
    private const string COMPLETE_PREFIX = "COMP_";
    private const string PLAY_PREFIX = "PLAY_";

    private float targetTimeS;
    private float targetTimeA;
    private float targetTimeB;
    private int levelStage;
    private int levelNumber;

    private const string TRUE = "T";
    private const string FALSE = "F";

    /// <summary>
    /// Sentinel best time for a level never completed; PlayerTime returns it when no time is
    /// stored.
    /// </summary>
    public const float MAX_TIME = 1e+09f;

    //
    // Getters
    //

    public string FileName
    {
        get
        {
            return filename;
        }
    }

    public int Stage
    {
        get
        {
            return levelStage;
        }
    }

    public int Number
    {
        get
        {
            return levelNumber;
        }
    }

    public int UniqueID
    {
        get
        {
            // Stage 2 number 3 gives 203. The IDs stay distinct only while Number is below 100.
            return ((Stage * 100) + Number);
        }
    }

    public float TargetTimeS
    {
        get
        {
            return targetTimeS;
        }
    }

    public float TargetTimeA
    {
        get
        {
            return targetTimeA;
        }
    }

    public float TargetTimeB
    {
        get
        {
            return targetTimeB;
        }
    }

    public string TargetTimesString
    {
        get
        {
            return GameGlobals.FormatTimes(TargetTimeS) + "\n" + GameGlobals.FormatTimes(TargetTimeA) + "\n" + GameGlobals.FormatTimes(TargetTimeB);
        }
    }

    public string LevelString
    {
        get
        {
            return FileName;
        }
    }

    public string FormattedLevelString
    {
        get
        {
            // Two-digit padding: stage 2 number 3 gives 02x03.
            return Stage.ToString("00") + "x" + Number.ToString("00");
        }
    }

    public float PlayerTime
    {
        get
        {
            return Prefs.GetFloat(mTimeString, MAX_TIME, Prefs.CloudResolveRule.Smaller);
        }
        set
        {
            // Only a faster time is written, so the stored value is the best time; any real finish
            // time beats MAX_TIME.
            if (value < PlayerTime)
            {
                Prefs.SetFloat(mTimeString, value);
            }
        }
    }

    public PlayerRank Rank
    {
        get
        {
            // Thresholds are upper bounds. With S=30, A=35 and B=55, a time of 30 gives S, 32
            // gives A, 40 gives B, 60 gives U, and no stored time gives None.
            if(PlayerTime == MAX_TIME)
                return PlayerRank.None;
            if(PlayerTime > TargetTimeB)
                return PlayerRank.U;
            if(PlayerTime > TargetTimeA)
                return PlayerRank.B;
            if(PlayerTime > TargetTimeS)
                return PlayerRank.A;
            return PlayerRank.S;
        }
    }

    public string PlayerTimeRankString
    {
        get
        {
            if (Rank == PlayerRank.None)
            {
                return "N/A";
            }
            return GameGlobals.FormatTimes(PlayerTime);
        }
    }

    public void AddPlayTime(float time)
    {
        // Read-modify-write through Prefs; the new sum stays in memory until Prefs writes its
        // file.
        PlayTime += time;
    }

    public float PlayTime
    {
        get
        {
            return Prefs.GetFloat(mPlayTimeString, 0f, Prefs.CloudResolveRule.Larger);
        }
        set
        {
            Prefs.SetFloat(mPlayTimeString, value);
        }
    }

    public bool PlayerUnlocked
    {
        get
        {
            // Stored as T or F. Anything else, including a missing key, reads as locked.
            if (Prefs.GetString(mUnlockedString, FALSE, Prefs.CloudResolveRule.Positive) == TRUE)
            {
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                Prefs.SetString(mUnlockedString, TRUE);
            }
            else
            {
                Prefs.SetString(mUnlockedString, FALSE);
            }
        }
    }

    public void AddPlay()
    {
        PlayerPlays++;
    }

    public int PlayerPlays
    {
        get
        {
            return Prefs.GetInt(mPlayString, 0, Prefs.CloudResolveRule.Larger);
        }
        set
        {
            Prefs.SetInt(mPlayString, value);
        }
    }


    public void AddDeath(GameGlobals.ColourType eColourType)
    {
        // Any colour other than Orange, All included, is counted as a teal death.
        if (eColourType == GameGlobals.ColourType.Orange)
        {
            PlayerOrangeDeaths++;
        }
        else
        {
            PlayerTealDeaths++;
        }
    }

    public int PlayerTealDeaths
    {
        get
        {
            return Prefs.GetInt(mTealDeathsString, 0, Prefs.CloudResolveRule.Larger);
        }
        set
        {
            Prefs.SetInt(mTealDeathsString, value);
        }
    }

    public int PlayerOrangeDeaths
    {
        get
        {
            return Prefs.GetInt(mOrangeDeathsString, 0, Prefs.CloudResolveRule.Larger);
        }
        set
        {
            Prefs.SetInt(mOrangeDeathsString, value);
        }
    }

    public int PlayerDeaths
    {
        get
        {
            return (PlayerTealDeaths + PlayerOrangeDeaths);
        }
    }

    public void AddComplete()
    {
        PlayerCompletes++;
    }

    public int PlayerCompletes
    {
        get
        {
            return Prefs.GetInt(mCompleteString, 0, Prefs.CloudResolveRule.Larger);
        }
        set
        {
            Prefs.SetInt(mCompleteString, value);
        }
    }

    public void ResetProgress(bool total)
    {
        // A partial reset clears only the best time and the unlock flag, so Rank falls back to
        // None while play, death and completion counts remain.
        Prefs.DeleteKey(mTimeString);
        Prefs.DeleteKey(mUnlockedString);
        if (total)
        {
            Prefs.DeleteKey(mPlayTimeString);
            Prefs.DeleteKey(mTealDeathsString);
            Prefs.DeleteKey(mOrangeDeathsString);
            Prefs.DeleteKey(mCompleteString);
            Prefs.DeleteKey(mPlayString);
        }
    }
    /// <summary>
    /// Values rise with the rank, so a higher number means a better result.
    /// </summary>
    public enum PlayerRank
    {
        None = 0,
        U = 1,
        B = 2,
        A = 3,
        S = 4,
    }
}
