/*
 * Keeps the player's progress as static state: level and the stats derived from it, currencies,
 * lives that refill with time, a monster inventory, and team and fusion choices that refer to
 * inventory entries by index. The static constructor runs Reset, which sets up a new game. The
 * four inventory arrays are kept the same length. Team and fusion slots hold indices into them, so
 * anything that empties or moves entries has to be followed by RefreshTeam or RearrangeInventory.
 * Values derived from levels change only when RefreshStat runs.
 */
using System;
using Common;

public static class PlayerData {

	public const int MAX_LIFE = 5;
	public const int MAX_SPELL_LEVEL = 5;
	public const int TEAM_SIZE = 4;
	public const int START_INVENTORY = 20;
	public const int START_MONSTER = 2; // Goblin

	public static string username = string.Empty;
	public static string usermail = string.Empty;
	public static bool hasTutorial;

	public static int stat_level;
	public static float stat_xp;
	public static float stat_maxxp;
	public static int stat_hp;
	public static int stat_damage;
	public static int stat_money;
	public static int stat_gem;
	public static int totalPumpkin;

	// lives: below MAX_LIFE one comes back every Utils.LONG_TO_CHARGE minutes counted from dateFill
	public static int stat_life;
	public static DateTime dateFill;

	public static int stat_lv_fire;
	public static int stat_lv_blizzard;
	public static int stat_lv_thunder;
	public static int stat_lv_vine;
	public static int stat_lv_heal;
	public static int stat_lv_blackhole;
	public static int stat_damage_fire;
	public static int stat_damage_blizzard;
	public static int stat_damage_thunder;
	public static int stat_damage_vine;
	public static int stat_damage_heal;
	public static int stat_damage_blackhole;

	// inventory: monster type per slot (0 = empty), its xp, level and "new" mark
	public static int totalPlayerInventory;
	public static int[] inventory;
	public static int[] xp_inventory;
	public static int[] lv_inventory;
	public static bool[] isnew_inventory;

	// team: inventory index per slot (-1 = none) and the monster type it holds (0 = none)
	public static int totalPlayerMonster = TEAM_SIZE;
	public static int[] indexMonsterInUse;
	/// <summary>
	/// Always TEAM_SIZE long; RefreshTeam rewrites every entry from indexMonsterInUse.
	/// </summary>
	public static int[] playerTeam = new int[TEAM_SIZE];

	// fusion: [0] the monster being fused, [1..3] its materials (inventory indices, -1 = none)
	public static int[] indexMonsterInFusion;

	public static bool[] has_monster_already;

	public static int curChosenMonsterIndex;
	public static int curPriceForFuseOrSell;

	public static int battle_local_point;
	public static int battle_global_point;

	public static DateTime lastSummon;

	public static bool hasShownMessageBuyGem;
	public static bool hasShownMessageBuyPromo;
	public static bool hasShownUpdateTeam;
	public static bool showStoreMonster;
	public static bool showUpgradeMonster;

	static PlayerData() {
		Reset();
	}

	public static void Reset() {
		hasTutorial = true;
		stat_level = 1;
		stat_xp = 0;
		stat_money = 1000;
		stat_gem = 5;
		totalPumpkin = 0;
		stat_life = MAX_LIFE;
		dateFill = DateTime.Now;
		stat_lv_fire = stat_lv_blizzard = stat_lv_thunder = stat_lv_vine = stat_lv_heal = stat_lv_blackhole = 1;
		battle_local_point = 0;
		battle_global_point = 0;
		lastSummon = DateTime.MinValue;
		curChosenMonsterIndex = -1;
		// Indexed by monster type, so it has to exist before GetNewMonster below marks the
		// starting monster.
		has_monster_already = new bool[Dictionary.MonsterDict.MonsterName.Length];

		MakeEmptyInventory(START_INVENTORY);
		GetNewMonster(START_MONSTER);
		// The starting monster lands in slot 0 and is not flagged new; the team's first slot then
		// points at it.
		isnew_inventory[0] = false;
		indexMonsterInUse = new int[] { 0, -1, -1, -1 };
		indexMonsterInFusion = new int[] { -1, -1, -1, -1 };
		// indexMonsterInUse must be set before this call, which reads it to fill playerTeam.
		RefreshTeam();
		RefreshStat();
	}

	public static void RefreshStat() {
		// At level 5: hp is 1000 + 4 × 200 = 1800, and damage is 100 + 4 × 2 = 108.
		stat_hp = 1000 + (stat_level - 1) * 200;
		stat_damage = 100 + (stat_level - 1) * 2;
		stat_maxxp = Utils.GetMaximumXPForLevel(stat_level);
		stat_damage_fire = SpellValue(Utils.damageUpgrade, stat_lv_fire);
		stat_damage_blizzard = SpellValue(Utils.damageUpgrade, stat_lv_blizzard);
		stat_damage_thunder = SpellValue(Utils.damageUpgrade, stat_lv_thunder);
		stat_damage_vine = SpellValue(Utils.damageUpgrade, stat_lv_vine);
		stat_damage_heal = SpellValue(Utils.healUpgrade, stat_lv_heal);
		stat_damage_blackhole = SpellValue(Utils.blackUpgrade, stat_lv_blackhole);
	}

	private static int SpellValue(int[] table, int level) {
		// Levels are clamped into the table: with a 5-entry table, level 0 reads entry 0 and level
		// 7 reads entry 4.
		return table[Math.Clamp(level, 1, table.Length) - 1];
	}

	public static void UpgradeCharacter(int type) {
		// An unknown type changes no level, but RefreshStat still runs.
		switch (type) {
		case Utils.UPGRADE_FIRE: stat_lv_fire = Math.Min(stat_lv_fire + 1, MAX_SPELL_LEVEL); break;
		case Utils.UPGRADE_BLIZZARD: stat_lv_blizzard = Math.Min(stat_lv_blizzard + 1, MAX_SPELL_LEVEL); break;
		case Utils.UPGRADE_THUNDER: stat_lv_thunder = Math.Min(stat_lv_thunder + 1, MAX_SPELL_LEVEL); break;
		case Utils.UPGRADE_VINE: stat_lv_vine = Math.Min(stat_lv_vine + 1, MAX_SPELL_LEVEL); break;
		case Utils.UPGRADE_HEAL: stat_lv_heal = Math.Min(stat_lv_heal + 1, MAX_SPELL_LEVEL); break;
		case Utils.UPGRADE_BLACKHOLE: stat_lv_blackhole = Math.Min(stat_lv_blackhole + 1, MAX_SPELL_LEVEL); break;
		}
		RefreshStat();
	}

	#region currencies
	public static void ReceiveMoney(int amount) {
		stat_money += amount;
	}

	public static bool ReduceMoney(int amount) {
		// On failure nothing changes and false is returned; gems and pumpkins below follow the
		// same rule.
		if (amount > stat_money) return false;
		stat_money -= amount;
		return true;
	}

	public static void ReceiveGem(int amount) {
		stat_gem += amount;
	}

	public static bool ReduceGem(int amount) {
		if (amount > stat_gem) return false;
		stat_gem -= amount;
		return true;
	}

	public static bool ReducePumpkin(int amount) {
		if (amount > totalPumpkin) return false;
		totalPumpkin -= amount;
		return true;
	}

	public static void GetLocalPoint(int point) {
		battle_local_point += point;
	}
	#endregion

	#region lives
	// counts the lives that came back since dateFill
	private static void UpdateLife() {
		if (stat_life >= MAX_LIFE) return;
		// Counts whole charges since dateFill: with a 30-minute charge, 75 minutes gives 2 lives.
		int gained = (int)((DateTime.Now - dateFill).TotalMinutes / Utils.LONG_TO_CHARGE);
		if (gained <= 0) return;
		stat_life += gained;
		if (stat_life >= MAX_LIFE) {
			stat_life = MAX_LIFE;
			// Once full, dateFill is set to now; ReduceLife resets it again when the first life is
			// spent.
			dateFill = DateTime.Now;
		} else {
			// Advances by whole charges only, so the leftover minutes count toward the next life:
			// in the 75-minute case dateFill moves 60 minutes and 15 remain.
			dateFill = dateFill.AddMinutes(gained * Utils.LONG_TO_CHARGE);
		}
	}

	public static int GetTotalLife() {
		UpdateLife();
		return stat_life;
	}

	public static TimeSpan GetRefillWaitingTime() {
		UpdateLife();
		if (stat_life >= MAX_LIFE) return TimeSpan.Zero;
		// Time until the next single life, measured from the updated dateFill.
		return dateFill.AddMinutes(Utils.LONG_TO_CHARGE) - DateTime.Now;
	}

	// seconds till every heart is full again (0 when full)
	public static double getTimeNeededTillLifeFull() {
		UpdateLife();
		if (stat_life >= MAX_LIFE) return 0;
		// With 3 of 5 lives, the time to full is dateFill plus 2 charges, minus now.
		return (dateFill.AddMinutes((MAX_LIFE - stat_life) * Utils.LONG_TO_CHARGE) - DateTime.Now).TotalSeconds;
	}

	public static void ReceiveLife(int amount) {
		UpdateLife();
		// No cap here: lives can go above MAX_LIFE, and UpdateLife leaves them alone while at or
		// above it.
		stat_life += amount;
	}

	public static bool ReduceLife(int amount) {
		UpdateLife();
		if (amount > stat_life) return false;
		// While lives are full, UpdateLife never moves dateFill, so it may be old; restarting it
		// here makes the first refill count from the moment a life is spent.
		if (stat_life >= MAX_LIFE) dateFill = DateTime.Now;
		stat_life -= amount;
		return true;
	}

	public static void RefillLife() {
		UpdateLife();
		// Lives above MAX_LIFE are kept; only a lower count is raised.
		if (stat_life < MAX_LIFE) stat_life = MAX_LIFE;
		dateFill = DateTime.Now;
	}
	#endregion

	#region inventory
	public static void MakeEmptyInventory(int size) {
		totalPlayerInventory = size;
		// New arrays clear every entry; team and fusion indices are not touched here.
		inventory = new int[size];
		xp_inventory = new int[size];
		lv_inventory = new int[size];
		isnew_inventory = new bool[size];
	}

	public static void AddInventorySpace(int space) {
		totalPlayerInventory += space;
		// Array.Resize keeps existing entries and fills new slots with 0 or false.
		Array.Resize(ref inventory, totalPlayerInventory);
		Array.Resize(ref xp_inventory, totalPlayerInventory);
		Array.Resize(ref lv_inventory, totalPlayerInventory);
		Array.Resize(ref isnew_inventory, totalPlayerInventory);
	}

	public static int TotalMonsterInInventory() {
		int total = 0;
		for (int i = 0; i < inventory.Length; i++) {
			if (inventory[i] > 0) total++;
		}
		return total;
	}

	// puts the monster in the first empty slot; false when the inventory is full
	public static bool GetNewMonster(int monsterType) {
		for (int i = 0; i < inventory.Length; i++) {
			if (inventory[i] > 0) continue;
			inventory[i] = monsterType;
			xp_inventory[i] = 0;
			lv_inventory[i] = 1;
			isnew_inventory[i] = true;
			// monsterType indexes has_monster_already, so it must be below the number of monster
			// names.
			has_monster_already[monsterType] = true;
			return true;
		}
		return false;
	}

	public static void RemoveMonsterFromInventory(int index) {
		// Team and fusion indices that point here stay until RefreshTeam or RearrangeInventory
		// runs.
		inventory[index] = 0;
		xp_inventory[index] = 0;
		lv_inventory[index] = 0;
		isnew_inventory[index] = false;
	}

	// closes the gaps and follows the moved monsters in team, fusion and choice
	public static void RearrangeInventory() {
		// Maps each old index to its new place, or to -1 for an emptied one.
		int[] newIndex = new int[inventory.Length];
		int n = 0;
		for (int i = 0; i < inventory.Length; i++) {
			if (inventory[i] <= 0) {
				newIndex[i] = -1;
				continue;
			}
			newIndex[i] = n;
			// n never passes i, so copying forward never overwrites an entry not yet read. For
			// example, [5,0,3] becomes [5,3,0] with newIndex [0,-1,1].
			inventory[n] = inventory[i];
			xp_inventory[n] = xp_inventory[i];
			lv_inventory[n] = lv_inventory[i];
			isnew_inventory[n] = isnew_inventory[i];
			n++;
		}
		for (int i = n; i < inventory.Length; i++) {
			inventory[i] = 0;
			xp_inventory[i] = 0;
			lv_inventory[i] = 0;
			isnew_inventory[i] = false;
		}
		for (int i = 0; i < indexMonsterInUse.Length; i++) {
			// A team slot that pointed at an empty entry becomes -1.
			if (indexMonsterInUse[i] >= 0) indexMonsterInUse[i] = newIndex[indexMonsterInUse[i]];
		}
		for (int i = 0; i < indexMonsterInFusion.Length; i++) {
			if (indexMonsterInFusion[i] >= 0) indexMonsterInFusion[i] = newIndex[indexMonsterInFusion[i]];
		}
		// The chosen index follows its monster too, but only when it lies inside the old
		// inventory.
		if (curChosenMonsterIndex >= 0 && curChosenMonsterIndex < newIndex.Length) curChosenMonsterIndex = newIndex[curChosenMonsterIndex];
		RefreshTeam();
	}

	public static void RefreshUnlockedMonster() {
		for (int i = 0; i < inventory.Length; i++) {
			// Only sets flags; a monster type no longer owned stays marked.
			if (inventory[i] > 0) has_monster_already[inventory[i]] = true;
		}
	}
	#endregion

	#region team
	public static void RefreshTeam() {
		for (int i = 0; i < TEAM_SIZE; i++) {
			int idx = indexMonsterInUse[i];
			// Out-of-range or empty entries clear the slot, so playerTeam lists only monsters
			// still in the inventory.
			if (idx < 0 || idx >= inventory.Length || inventory[idx] <= 0) {
				indexMonsterInUse[i] = -1;
				playerTeam[i] = 0;
			} else {
				playerTeam[i] = inventory[idx];
			}
		}
	}

	public static bool CekEmptySpotInTeam() {
		// Searching for -1 finds the first free team slot.
		return GetPlayerHasMonsterInTeam(-1) >= 0;
	}

	// the team slot holding that inventory index, -1 when none
	public static int GetPlayerHasMonsterInTeam(int index) {
		for (int i = 0; i < TEAM_SIZE; i++) {
			if (indexMonsterInUse[i] == index) return i;
		}
		return -1;
	}

	public static bool CheckPlayerHasMonsterInTeam(int index) {
		return GetPlayerHasMonsterInTeam(index) >= 0;
	}

	public static void ChangeTeamMonster(int index) {
		int slot = GetPlayerHasMonsterInTeam(-1);
		// Does nothing when the team is full or the index is already in it.
		if (slot < 0 || CheckPlayerHasMonsterInTeam(index)) return;
		indexMonsterInUse[slot] = index;
		RefreshTeam();
	}

	public static void RemoveMonsterFromTeam(int slot) {
		if (slot < 0) return;
		indexMonsterInUse[slot] = -1;
		RefreshTeam();
	}

	public static int GetLevelMonsterInInventory(int slot) {
		int idx = indexMonsterInUse[slot];
		// An empty team slot reads as level 0.
		return idx < 0 ? 0 : lv_inventory[idx];
	}
	#endregion

	#region fusion
	// the fusion position (1..3) of that inventory index, -1 when it is no material
	public static int isInFusion(int index) {
		// Starts at 1: position 0 is the monster being fused, so it is never reported as a
		// material.
		for (int i = 1; i < indexMonsterInFusion.Length; i++) {
			if (indexMonsterInFusion[i] == index) return i;
		}
		return -1;
	}

	public static void PutAsFusionMaterial(int index) {
		for (int i = 1; i < indexMonsterInFusion.Length; i++) {
			// Takes the first free position from 1 on; with all three taken, the index is not
			// stored.
			if (indexMonsterInFusion[i] != -1) continue;
			indexMonsterInFusion[i] = index;
			return;
		}
	}

	public static void RemoveFusionMaterial(int pos) {
		// pos 0 clears the monster being fused rather than a material.
		indexMonsterInFusion[pos] = -1;
	}

	public static void ClearFusionMaterial() {
		for (int i = 1; i < indexMonsterInFusion.Length; i++) {
			indexMonsterInFusion[i] = -1;
		}
	}

	public static int TotalMonsterInFusionMaterial() {
		int total = 0;
		for (int i = 1; i < indexMonsterInFusion.Length; i++) {
			if (indexMonsterInFusion[i] != -1) total++;
		}
		return total;
	}
	#endregion
}
