/*
 * Checks Utils.GetDamageMultiplierFromType over bit-flag attack and defence types. Also checks a
 * save round trip: PlayerData and StageData go into a SaveDataInput, through its dictionary form,
 * and back through ProcessSaveDataFromServer.
 */
using System.Collections.Generic;
using Common;
using RenleLia;
using Xunit;

public class UtilsTests
{
	/// <summary>
	/// In these cases the result is 0.5, 1 or 2. Flags that combine to more than 2 are cut to 2,
	/// and 256 against 64 stays neutral.
	/// </summary>
	[Theory]
	[InlineData(1, 2, 2.0f)]        // pierce beats tank
	[InlineData(2, 1, 0.5f)]        // tank loses to pierce
	[InlineData(16, 32, 0.5f)]      // fire against ice
	[InlineData(32, 16, 2.0f)]      // ice against fire
	[InlineData(1024, 3, 2.0f)]     // ghost against pierce+tank: 4, capped at 2
	[InlineData(4 | 16, 8 | 64, 2.0f)]
	[InlineData(256, 64, 1.0f)]
	public void TypeDamageMultiplier(int atk, int def, float expected)
	{
		Assert.Equal(expected, Utils.GetDamageMultiplierFromType(atk, def));
	}

	[Fact]
	public void SaveDataRoundTripsThroughItsDictionaryForm()
	{
		PlayerData.Reset();
		PlayerData.stat_gem = 33;
		PlayerData.stat_lv_vine = 4;
		PlayerData.hasTutorial = false;
		PlayerData.battle_local_point = 6;
		PlayerData.GetNewMonster(9);
		PlayerData.lv_inventory[1] = 12;
		PlayerData.xp_inventory[1] = 150;
		StageData.starStage[2] = 1;
		SaveDataInput save = Utils.NewSaveDataInput(new UserDataInput { UserDataId = 5, username = "sita" });
		// The serialized inventory starts with 2 in the first slot and the new monster 9 in the
		// second.
		Assert.Equal("[2,9,0", save.inventoryMonster.Substring(0, 6));

		Dictionary<string, object> wire = save.ToDictionary();
		// Both are cleared before reading back, so each value asserted afterwards must come from
		// the dictionary.
		PlayerData.Reset();
		StageData.starStage[2] = 0;
		SaveDataInput back = new SaveDataInput();
		back.FromDictionary(wire);
		Utils.ProcessSaveDataFromServer(back);

		Assert.Equal(33, PlayerData.stat_gem);
		Assert.Equal(4, PlayerData.stat_lv_vine);
		// The vine damage is not set directly: level 4 maps to damageUpgrade[3], one index below
		// the level.
		Assert.Equal(Utils.damageUpgrade[3], PlayerData.stat_damage_vine);
		Assert.False(PlayerData.hasTutorial);
		Assert.Equal(6, PlayerData.battle_local_point);
		Assert.Equal(9, PlayerData.inventory[1]);
		Assert.Equal(12, PlayerData.lv_inventory[1]);
		Assert.Equal(150, PlayerData.xp_inventory[1]);
		// After the round trip, the monster from GetNewMonster is still marked as new and as
		// owned.
		Assert.True(PlayerData.isnew_inventory[1]);
		Assert.True(PlayerData.has_monster_already[9]);
		Assert.Equal(1, StageData.starStage[2]);
		Assert.Equal(5, back.UserDataId);
	}
}
