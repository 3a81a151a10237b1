/*
 * Checks the static PlayerData rules directly, without scenes: the starter state, inventory growth
 * and compaction, and team and fusion slot limits. It also covers currency spending, lives
 * refilling over time, and stats derived from level and spell upgrades. The constructor resets
 * PlayerData before every test, so each starts from a new player.
 */
using System;
using Common;
using Xunit;

public class PlayerDataTests
{
	public PlayerDataTests()
	{
		PlayerData.Reset();
	}

	[Fact]
	public void NewPlayerHasStarterMonsterInTeamAndFullLives()
	{
		// A new player owns one monster, kind 2, in team slot 0 at level 1; an empty slot reads
		// level 0.
		Assert.Equal(1, PlayerData.TotalMonsterInInventory());
		Assert.Equal(2, PlayerData.playerTeam[0]);
		Assert.True(PlayerData.CheckPlayerHasMonsterInTeam(0));
		Assert.Equal(1, PlayerData.GetLevelMonsterInInventory(0));
		Assert.Equal(0, PlayerData.GetLevelMonsterInInventory(1));
		Assert.Equal(PlayerData.MAX_LIFE, PlayerData.GetTotalLife());
		Assert.Equal(0, PlayerData.getTimeNeededTillLifeFull());
	}

	[Fact]
	public void InventoryFillsUpGrowsAndCloses()
	{
		// Monster 28 fills every slot until GetNewMonster refuses.
		while (PlayerData.GetNewMonster(28)) { }
		Assert.Equal(PlayerData.totalPlayerInventory, PlayerData.TotalMonsterInInventory());
		Assert.True(PlayerData.has_monster_already[28]);

		PlayerData.AddInventorySpace(5);
		Assert.Equal(PlayerData.START_INVENTORY + 5, PlayerData.inventory.Length);
		Assert.True(PlayerData.GetNewMonster(12));
		// The first of the five new slots takes monster 12 and is flagged new.
		Assert.True(PlayerData.isnew_inventory[PlayerData.START_INVENTORY]);

		// the starter (slot 0) leaves; the team follows the Skeleton moved down by one
		PlayerData.ChangeTeamMonster(PlayerData.START_INVENTORY);
		PlayerData.RemoveMonsterFromTeam(0);
		PlayerData.RemoveMonsterFromInventory(0);
		// RearrangeInventory shifts each monster after the emptied slot down by one: 28 moves to
		// slot 0, 12 moves from START_INVENTORY to START_INVENTORY - 1, and slot START_INVENTORY
		// is left empty.
		PlayerData.RearrangeInventory();
		Assert.Equal(28, PlayerData.inventory[0]);
		Assert.Equal(12, PlayerData.inventory[PlayerData.START_INVENTORY - 1]);
		Assert.Equal(0, PlayerData.inventory[PlayerData.START_INVENTORY]);
		Assert.Equal(PlayerData.START_INVENTORY - 1, PlayerData.indexMonsterInUse[1]);
		Assert.Equal(12, PlayerData.playerTeam[1]);
	}

	[Fact]
	public void TeamTakesFourAndLetsGo()
	{
		for (int i = 0; i < 4; i++)
			PlayerData.GetNewMonster(3 + i);
		// A second call for the same slot neither duplicates nor removes it, as the final team
		// shows.
		PlayerData.ChangeTeamMonster(1);
		PlayerData.ChangeTeamMonster(1);
		PlayerData.ChangeTeamMonster(2);
		PlayerData.ChangeTeamMonster(3);
		Assert.False(PlayerData.CekEmptySpotInTeam());
		// With four members, a fifth is refused.
		PlayerData.ChangeTeamMonster(4);
		Assert.False(PlayerData.CheckPlayerHasMonsterInTeam(4));
		Assert.Equal(new int[] { 2, 3, 4, 5 }, PlayerData.playerTeam);

		// Inventory index 2 (monster 4) sits in team slot 2.
		int slot = PlayerData.GetPlayerHasMonsterInTeam(2);
		PlayerData.RemoveMonsterFromTeam(slot);
		Assert.Equal(2, slot);
		Assert.Equal(0, PlayerData.playerTeam[2]);
		Assert.True(PlayerData.CekEmptySpotInTeam());
	}

	[Fact]
	public void FusionTakesThreeMaterials()
	{
		PlayerData.indexMonsterInFusion[0] = 0;
		// With the base in index 0, four materials are offered and the fourth is refused, three
		// being the limit; isInFusion gives a material's position, or -1.
		for (int i = 1; i <= 4; i++)
			PlayerData.PutAsFusionMaterial(i);
		Assert.Equal(3, PlayerData.TotalMonsterInFusionMaterial());
		Assert.Equal(-1, PlayerData.isInFusion(4));
		Assert.Equal(2, PlayerData.isInFusion(2));

		PlayerData.RemoveFusionMaterial(2);
		Assert.Equal(2, PlayerData.TotalMonsterInFusionMaterial());
		PlayerData.ClearFusionMaterial();
		Assert.Equal(0, PlayerData.TotalMonsterInFusionMaterial());
		Assert.Equal(0, PlayerData.indexMonsterInFusion[0]);
	}

	[Fact]
	public void CurrenciesRefuseWhatIsNotThere()
	{
		PlayerData.stat_money = 100;
		PlayerData.stat_gem = 2;
		PlayerData.totalPumpkin = 3;
		PlayerData.ReceiveMoney(50);
		// After receiving 50 the balance is 150: 200 is refused and leaves it, while 150 empties
		// it; gems (3) and pumpkins (3) follow the same rule.
		Assert.False(PlayerData.ReduceMoney(200));
		Assert.True(PlayerData.ReduceMoney(150));
		PlayerData.ReceiveGem(1);
		Assert.False(PlayerData.ReduceGem(4));
		Assert.True(PlayerData.ReduceGem(3));
		Assert.False(PlayerData.ReducePumpkin(4));
		Assert.True(PlayerData.ReducePumpkin(3));
		Assert.Equal(0, PlayerData.stat_money + PlayerData.stat_gem + PlayerData.totalPumpkin);
	}

	[Fact]
	public void LivesComeBackOverTime()
	{
		Assert.True(PlayerData.ReduceLife(3));
		Assert.Equal(2, PlayerData.GetTotalLife());
		// Three lives short at 12 minutes each gives 36 minutes in seconds, with a few seconds of
		// slack for time elapsed.
		Assert.InRange(PlayerData.getTimeNeededTillLifeFull(), 3 * 12 * 60 - 5, 3 * 12 * 60);

		// 25 minutes later: two lives back, the third due in 11 minutes
		PlayerData.dateFill = PlayerData.dateFill.AddMinutes(-25);
		Assert.Equal(4, PlayerData.GetTotalLife());
		Assert.InRange(PlayerData.GetRefillWaitingTime().TotalMinutes, 10.9, 11.0);

		// Five is more than the four held, so nothing is taken.
		Assert.False(PlayerData.ReduceLife(5));
		PlayerData.RefillLife();
		Assert.Equal(5, PlayerData.GetTotalLife());
		// Received lives may go past the five-life maximum, and then no refill is pending.
		PlayerData.ReceiveLife(3);
		Assert.Equal(8, PlayerData.GetTotalLife());
		Assert.Equal(TimeSpan.Zero, PlayerData.GetRefillWaitingTime());
	}

	[Fact]
	public void LevelAndSpellsSetTheStats()
	{
		PlayerData.stat_level = 3;
		PlayerData.RefreshStat();
		// Level 3 gives 1400 HP and the save test's level 7 gives 2200, a rise of 200 per level
		// between them.
		Assert.Equal(1400, PlayerData.stat_hp);
		Assert.Equal(104, PlayerData.stat_damage);
		Assert.Equal(Utils.GetMaximumXPForLevel(3), PlayerData.stat_maxxp);
		Assert.Equal(Utils.damageUpgrade[0], PlayerData.stat_damage_fire);

		for (int i = 0; i < 6; i++)
			PlayerData.UpgradeCharacter(Utils.UPGRADE_FIRE);
		PlayerData.UpgradeCharacter(Utils.UPGRADE_HEAL);
		Assert.Equal(5, PlayerData.stat_lv_fire);
		Assert.Equal(Utils.damageUpgrade[4], PlayerData.stat_damage_fire);
		Assert.Equal(Utils.healUpgrade[1], PlayerData.stat_damage_heal);
		Assert.Equal(Utils.blackUpgrade[0], PlayerData.stat_damage_blackhole);
	}
}
