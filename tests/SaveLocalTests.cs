/*
 * Round-trips player and stage progress through SaveLocal and PlayerPrefs. SavedPlayerComesBack
 * sets values across PlayerData, StageData and the App instance, saves, wipes them, and expects
 * Load to restore each one. With PlayerPrefs empty, Load reports false.
 */
using System;
using Common;
using UnityEngine;
using Xunit;

public class SaveLocalTests
{
	[Fact]
	public void NoSaveLoadsNothing()
	{
		PlayerPrefs.DeleteAll();
		Assert.False(SaveLocal.Load());
	}

	[Fact]
	public void SavedPlayerComesBack()
	{
		PlayerPrefs.DeleteAll();
		PlayerData.Reset();
		PlayerData.username = "rama";
		PlayerData.stat_money = 4321;
		PlayerData.stat_level = 7;
		PlayerData.stat_xp = 55;
		PlayerData.totalPumpkin = 9;
		PlayerData.lastSummon = new DateTime(2020, 5, 6, 7, 8, 9);
		PlayerData.ReduceLife(2);
		PlayerData.AddInventorySpace(5);
		PlayerData.GetNewMonster(41);
		PlayerData.ChangeTeamMonster(1);
		StageData.totalUnlockedLevel = 12;
		StageData.starStage[40] = 1;
		StageData.starHalloween[3] = 1;
		App.GetInstance().curUser = new RenleLia.UserDataInput { UserDataId = 77, username = "rama" };
		App.GetInstance().tutorialUpgradeEnd = false;
		SaveLocal.Save();

		// Reset and the explicit clears make every later assertion depend on Load.
		PlayerData.Reset();
		PlayerData.username = string.Empty;
		StageData.starStage[40] = 0;
		StageData.starHalloween[3] = 0;
		App.GetInstance().curUser = null;
		App.GetInstance().tutorialUpgradeEnd = true;

		Assert.True(SaveLocal.Load());
		Assert.Equal("rama", PlayerData.username);
		Assert.Equal(4321, PlayerData.stat_money);
		Assert.Equal(7, PlayerData.stat_level);
		Assert.Equal(55, PlayerData.stat_xp);
		// HP is not set before saving; level 7 yields 2200 after loading, and lives read 5 - 2 =
		// 3.
		Assert.Equal(2200, PlayerData.stat_hp);
		Assert.Equal(3, PlayerData.GetTotalLife());
		Assert.Equal(9, PlayerData.totalPumpkin);
		Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), PlayerData.lastSummon);
		Assert.Equal(PlayerData.START_INVENTORY + 5, PlayerData.inventory.Length);
		Assert.Equal(new int[] { 2, 41, 0, 0 }, PlayerData.playerTeam);
		Assert.True(PlayerData.has_monster_already[41]);
		Assert.Equal(12, StageData.totalUnlockedLevel);
		Assert.Equal(1, StageData.starStage[40]);
		// One cleared Halloween stage loads as a clear count of 1.
		Assert.Equal(1, StageData.totalHalloweenEventClear);
		Assert.Equal(77, App.GetInstance().curUser.UserDataId);
		Assert.False(App.GetInstance().tutorialUpgradeEnd);
		// Put back to true, the value MenuTests also sets, since the App instance outlives this
		// test.
		App.GetInstance().tutorialUpgradeEnd = true;
	}
}
