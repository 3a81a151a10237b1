/*
 * Stores user settings in Unity PlayerPrefs. SavePref writes the username, a version string and
 * six flags from App and MainBoardData as 1 or 0 ints, then saves them. LoadPref reads the same
 * eight keys back into those objects.
 */
using System;
using UnityEngine;

public class SaveSetting : MonoBehaviour
{

    protected const int TRUE = 1;
    protected const int FALSE = 0;
    
    public static void SavePref()
    {
        PlayerPrefs.SetString("UserName", PlayerData.username);
        // Always writes this fixed version string rather than App.pVersion, which LoadPref fills.
        PlayerPrefs.SetString("Version", "1.3.5");

        PlayerPrefs.SetInt("UseLocalSave", Common.App.GetInstance().useLocal ? TRUE : FALSE);
        PlayerPrefs.SetInt("UseCloudSave", Common.App.GetInstance().useCloud ? TRUE : FALSE);

        PlayerPrefs.SetInt("UseSound", Common.App.GetInstance().useSound ? TRUE : FALSE);
        PlayerPrefs.SetInt("UseMusic", Common.App.GetInstance().useMusic ? TRUE : FALSE);
        PlayerPrefs.SetInt("HasSaveToWebService", Common.App.GetInstance().hasSaved ? TRUE : FALSE);
        
        PlayerPrefs.SetInt("AutoSummon", MainBoardData.autoSummon ? TRUE : FALSE);

        PlayerPrefs.Save();
    }

    public static void LoadPref()
    {

        PlayerData.username = PlayerPrefs.GetString("UserName", String.Empty);
        Common.Utils.Log("Playerdata " + PlayerData.username);
        Common.App.GetInstance().pVersion = PlayerPrefs.GetString("Version", "1.3.5");

        // When a key is missing, the local, cloud and web-service flags default to off, while
        // music, sound and auto-summon default to on. Any stored int other than 1 reads as false.
        Common.App.GetInstance().useLocal = PlayerPrefs.GetInt("UseLocalSave", FALSE) == TRUE;
        Common.App.GetInstance().useCloud = PlayerPrefs.GetInt("UseCloudSave", FALSE) == TRUE;
        Common.App.GetInstance().useMusic = PlayerPrefs.GetInt("UseMusic", TRUE) == TRUE;
        Common.App.GetInstance().useSound = PlayerPrefs.GetInt("UseSound", TRUE) == TRUE;
        Common.App.GetInstance().hasSaved = PlayerPrefs.GetInt("HasSaveToWebService", FALSE) == TRUE;
        MainBoardData.autoSummon = PlayerPrefs.GetInt("AutoSummon", TRUE) == TRUE;
        
    }
}
