/*
 * Wraps save data behind static properties with fixed key names, split between two stores. Level
 * position, eye options and shown-message flags go through the hashed Prefs file. Volumes, render
 * mode, screenshot index and the completed-level count go through Unity's PlayerPrefs. Several
 * members depend on GameGlobals.Instance and its level list.
 */
using UnityEngine;

//***HELPER WRAPPER CLASS FOR STORING AND LOADING LEVEL SAVE DATA

public static class Save
{
	private const string LASTPLAYED_NUMBER = "LASTPLAYED_NUMBER";
    private const string LASTPLAYED_STAGE = "LASTPLAYED_STAGE";
    private const string SFXVOLUME = "SFXVOLUME";
    private const string MUSICVOLUME = "MUSICVOLUME";
    private const string SCREENSHOT = "SCREENSHOT";
    private const string LEVELSCOMPLETED = "LEVELS_COMPLETED";
    private const string RENDERMODE = "RENDER";
    private const string EYES = "GE";
    private const string EYES_UNLOCK = "GEU";
    private const string MESSAGE_SHOWN = "MES_";
    private const string TRUE = "T";
    private const string FALSE = "F";

    public static void DeleteSave()
    {
        GameGlobals.Instance.ResetProgress(true);
        // The first level is unlocked after the reset call, so the reset cannot clear it.
        GameGlobals.Instance.Levels[0].PlayerUnlocked = true; 
    }

	public static int LastPlayedLevelNumber
	{
		get
		{
			// With nothing stored, the default is the first level's number, so
			// GameGlobals.Instance must exist with at least one level.
			return Prefs.GetInt(LASTPLAYED_NUMBER, GameGlobals.Instance.Levels[0].Number, Prefs.CloudResolveRule.MultipleDifferences);
		}
		set
		{
            Prefs.SetInt(LASTPLAYED_NUMBER, value);
		}
	}

	public static int LastPlayedLevelStage
	{
        get
        {
            return Prefs.GetInt(LASTPLAYED_STAGE, GameGlobals.Instance.Levels[0].Stage, Prefs.CloudResolveRule.MultipleDifferences);
        }
        set
        {
            Prefs.SetInt(LASTPLAYED_STAGE, value);
        }
	}

    public static float SFXVolume
    {
        get
        {
            // PlayerPrefs values, here with a default of 10, are outside the Prefs dictionary, so
            // Prefs.DeleteKey and Prefs.SaveNow do not affect them.
            return PlayerPrefs.GetFloat(SFXVOLUME, 10f);
        }
        set
        {
            PlayerPrefs.SetFloat(SFXVOLUME, value);
        }
    }

    public static float MusicVolume
    {
        get
        {
            return PlayerPrefs.GetFloat(MUSICVOLUME, 10f);
        }
        set
        {
            PlayerPrefs.SetFloat(MUSICVOLUME, value);
        }
    }

    public static RenderEffects.RenderEffect RenderMode
    {
        get
        {
            // The stored int is cast straight to the enum; with nothing stored it is the enum's
            // zero value.
            return (RenderEffects.RenderEffect) PlayerPrefs.GetInt(RENDERMODE, 0);
        }
        set
        {
            PlayerPrefs.SetInt(RENDERMODE, (int) value);
        }
    }

    public static bool GooglyEyes
    {
        get
        {
            // Only the exact string T reads as on; a missing key defaults to F.
            if (Prefs.GetString(EYES, FALSE, Prefs.CloudResolveRule.Positive) == TRUE)
            {
                return true;
            }
            return false;
        }
        set
        {
            if (value)
            {
                Prefs.SetString(EYES, TRUE);
            }
            else
            {
                Prefs.SetString(EYES, FALSE);
            }
        }
    }

    public static bool GooglyEyesUnlocked
    {
        get
        {
            // Without GameGlobals the option reads as locked; otherwise it needs at least one
            // completion of the level eyes_1.
            if (GameGlobals.Instance)
            {
                if (GameGlobals.Instance.GetLevel("eyes_1").PlayerCompletes > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static bool GetMessageShown(MapGenerator.AlertMessages message)
    {
        // The key is MES_ plus the enum member's name, so renaming a member loses its shown flag.
        if (Prefs.GetString(MESSAGE_SHOWN + message.ToString(), FALSE, Prefs.CloudResolveRule.Positive) == TRUE)
        {
            return true;
        }
        return false;
    }

    public static void SetMessageShown(MapGenerator.AlertMessages message, bool shown)
    {
        if (shown)
        {
            Prefs.SetString(MESSAGE_SHOWN + message.ToString(), TRUE);
        }
        else
        {
            Prefs.SetString(MESSAGE_SHOWN + message.ToString(), FALSE);
        }
    }

    public static void SetScreenShot(int index)
    {
        PlayerPrefs.SetInt(SCREENSHOT, index);
    }

    public static int GetScreenShot()
    {
        return (PlayerPrefs.GetInt(SCREENSHOT, 0));
    }

    public static int LevelsCompleted
    {
        get
        {
            return PlayerPrefs.GetInt(LEVELSCOMPLETED, 0);
        }
        set
        {
            PlayerPrefs.SetInt(LEVELSCOMPLETED, value);
        }
    }
    
}
