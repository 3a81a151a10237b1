/*
 * Writes the game to PlayerPrefs as JSON and reads it back. Save turns the current state into the
 * service's save record through Utils.UpdateSaveDataInput, adds fields the record lacks, and
 * stores the signed-in user under a second key. Load parses the record, applies it through
 * Utils.ProcessSaveDataFromServer, then restores the extra fields; it returns false when nothing
 * was saved.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Common;
using RenleLia;

// the local save: the player's save data (as the cloud keeps it) and what the game keeps of the user, in PlayerPrefs
public static class SaveLocal {
	private const string KEY_SAVE = "LocalSaveData";
	private const string KEY_USER = "LocalSaveUser";

	/// <summary>
	/// Date-like strings stay strings, so FromDictionary sees them as they were saved.
	/// </summary>
	private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

	public static void Save() {
		App app = App.GetInstance();
		SaveDataInput save = Utils.UpdateSaveDataInput(app.curUser != null ? app.curUser : new UserDataInput());
		Dictionary<string, object> dict = save.ToDictionary();
		dict.Add("halloweenStageStars", JsonConvert.SerializeObject(StageData.starHalloween));
		dict.Add("totalPumpkin", PlayerData.totalPumpkin);
		// Stored as ticks so Load can rebuild the exact value with new DateTime(long).
		dict.Add("lastSummonTime", PlayerData.lastSummon.Ticks);
		dict.Add("username", PlayerData.username);
		dict.Add("usermail", PlayerData.usermail);
		dict.Add("tutorialEnd", app.tutorialEnd);
		dict.Add("tutorialUpgradeEnd", app.tutorialUpgradeEnd);
		PlayerPrefs.SetString(KEY_SAVE, JsonConvert.SerializeObject(dict));
		// Without a signed-in user, the user key is left as it was.
		if (app.curUser != null)
			PlayerPrefs.SetString(KEY_USER, JsonConvert.SerializeObject(app.curUser.ToDictionary()));
		PlayerPrefs.Save();
		app.saveDataLastSaved = save.updatedAt;
	}

	public static bool Load() {
		if (!PlayerPrefs.HasKey(KEY_SAVE))
			return false;

		App app = App.GetInstance();
		Dictionary<string, object> dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(PlayerPrefs.GetString(KEY_SAVE), settings);
		SaveDataInput save = new SaveDataInput();
		save.FromDictionary(dict);
		Utils.ProcessSaveDataFromServer(save);

		// Each key read here is one that Save writes; a dictionary without it makes the indexer
		// throw.
		int[] halloweenStars = JsonConvert.DeserializeObject<int[]>(dict["halloweenStageStars"].ToString());
		// Copies only as many stars as both arrays hold, so a shorter or longer saved list still
		// fits.
		Array.Copy(halloweenStars, StageData.starHalloween, Math.Min(halloweenStars.Length, StageData.starHalloween.Length));
		StageData.RefreshStageData();
		PlayerData.totalPumpkin = Convert.ToInt32(dict["totalPumpkin"]);
		PlayerData.lastSummon = new DateTime(Convert.ToInt64(dict["lastSummonTime"]));
		PlayerData.username = dict["username"].ToString();
		PlayerData.usermail = dict["usermail"].ToString();
		app.tutorialEnd = Convert.ToBoolean(dict["tutorialEnd"]);
		app.tutorialUpgradeEnd = Convert.ToBoolean(dict["tutorialUpgradeEnd"]);
		app.saveDataLastSaved = save.updatedAt;

		if (PlayerPrefs.HasKey(KEY_USER)) {
			app.curUser = new UserDataInput();
			app.curUser.FromDictionary(JsonConvert.DeserializeObject<Dictionary<string, object>>(PlayerPrefs.GetString(KEY_USER), settings));
		}
		return true;
	}
}
