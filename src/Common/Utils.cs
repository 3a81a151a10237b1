/*
 * Static helpers shared across the game: ID code tables, lookup tables for XP and upgrade prices,
 * display strings, monster type flags and the damage rules between them, stage and shaman
 * positions, free-summon and event timing, analytics calls, and conversion of player progress to
 * and from the server's save record. Saving goes one way through NewSaveDataInput or
 * UpdateSaveDataInput, which read the static PlayerData and StageData state and flatten each array
 * into a bracketed comma list. Loading goes the other way through ProcessSaveDataFromServer, which
 * uses SplitArrayString to read those lists back into the same state and then runs the refresh
 * calls that rebuild derived data. The list formats on both sides must stay in step.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Common
{
	public static class Utils {
        /// <summary>
        /// Upgrade and purchase codes share one sequence from 1 to 39, so every code in this group
        /// is distinct; BUY_MONSTER_7 comes after BONUS_VIDEO, so a new code must take the next
        /// free number.
        /// </summary>
        public const int UPGRADE_FIRE = 1;
        public const int UPGRADE_BLIZZARD = 2;
        public const int UPGRADE_THUNDER = 3;
        public const int UPGRADE_VINE = 4;
        public const int UPGRADE_HEAL = 5;
        public const int UPGRADE_BLACKHOLE = 6;

        public const int BUY_GEM_1 = 7;
        public const int BUY_GEM_2 = 8;
        public const int BUY_GEM_3 = 9;
        public const int BUY_GEM_4 = 10;
        public const int BUY_GEM_5 = 11;
        public const int BUY_GEM_6 = 12;

        public const int BUY_GOLD_1 = 13;
        public const int BUY_GOLD_2 = 14;
        public const int BUY_GOLD_3 = 15;
        public const int BUY_GOLD_4 = 16;
        public const int BUY_GOLD_5 = 17;
        public const int BUY_GOLD_6 = 18;

        public const int BUY_MANA_1 = 19;
        public const int BUY_MANA_2 = 20;
        public const int BUY_MANA_3 = 21;
        public const int BUY_MANA_4 = 22;

        public const int BUY_MONSTER_1 = 23;
        public const int BUY_MONSTER_2 = 24;
        public const int BUY_MONSTER_3 = 25;
        public const int BUY_MONSTER_4 = 26;
        public const int BUY_MONSTER_5 = 27;
        public const int BUY_MONSTER_6 = 28;

        public const int BUY_INVENTORY = 29;
        public const int SELL_MONSTER = 30;

        public const int BONUS_TUTORIAL = 31;

        public const int REWARD_GEM = 32;
        public const int REWARD_GOLD = 33;
        public const int REWARD_MANA = 34;

        public const int BUY_PROMO_FIRST = 35;
        public const int BUY_PROMO_FIFTH = 36;
        public const int BUY_PROMO_TENTH = 37;

        public const int BONUS_VIDEO = 38;
        public const int BUY_MONSTER_7 = 39;

        /// <summary>
        /// Message codes start their own sequence at 1, so they overlap the codes above and are
        /// only unique among MESSAGE_ constants.
        /// </summary>
        public const int MESSAGE_MORE_GOLD = 1;
        public const int MESSAGE_MORE_GEM = 2;
        public const int MESSAGE_MORE_MANA = 3;
        public const int MESSAGE_MORE_INVENTORY = 4;

        public const int MESSAGE_CANNOT_LOGIN = 5;
        public const int MESSAGE_NO_CONN = 6;
        public const int MESSAGE_NOT_READY = 7;
        public const int MESSAGE_NO_LIFE = 8;
        public const int MESSAGE_USERNAME_USED = 9;
        public const int MESSAGE_SERVER_DISCON = 10;
        public const int MESSAGE_TRANS_FAIL = 11;
        public const int MESSAGE_PVP_FEATURE_LOCK = 12;
        public const int MESSAGE_DAILY_REWARD = 13;
        public const int MESSAGE_GO_UPGRADE = 14;
        public const int MESSAGE_GET_MONSTER = 15;
        public const int MESSAGE_FIRST_BUYER = 16;
        public const int MESSAGE_FIFTH_BUYER = 17;
        public const int MESSAGE_TENTH_BUYER = 18;
        public const int MESSAGE_BUY_MORE_GEM = 19;
        public const int MESSAGE_UPDATE_TEAM = 20;
        public const int MESSAGE_SHOP_MONSTER = 21;
        public const int MESSAGE_MUST_BE_ONLINE = 22;
        public const int MESSAGE_GENERATE_AGAIN = 23;
        public const int MESSAGE_USERNAME_EMPTY = 24;
        public const int MESSAGE_CODE_NOT_FOUND = 25;
        public const int MESSAGE_CODE_IS_USED = 26;
        public const int MESSAGE_VIDEO_UNAVAILABLE = 27;
        public const int MESSAGE_VIDEO_SKIPPED = 28;
        public const int MESSAGE_MORE_PUMPKIN = 29;

        public const double LONG_TO_CHARGE = 12;
        public const float LONG_TO_HINT = 1f;
        public const float LONG_TO_WAIT = 20f;

        public const string PASS = "YOUR_PASSWORD_HERE";
		public const string VERSION = "1.3.5";

		public const string URL_SERVICE = "http://game-service.example/ShamanHostService.svc";
	    public const string REST_URL_SERVICE = "http://rest-game-service.example/ShamanHostService.svc/";

        /// <summary>
        /// Store product identifier strings, kept separate from the integer purchase codes above.
        /// </summary>
        public const string PROD_GEM_10 = "b_10_gem";
        public const string PROD_GEM_30 = "b_30_gem";
        public const string PROD_GEM_50 = "b_50_gem";
        public const string PROD_GEM_110 = "b_110_gem";
        public const string PROD_GEM_150 = "b_150_gem";
        public const string PROD_GEM_250 = "b_250_gem";

        public const string PROD_PROMO_FIRST = "25_gem_for_first_buyer_promo";
        public const string PROD_PROMO_FIFTH = "promo_for_5_times_loyal_buyer";
        public const string PROD_PROMO_TENTH = "golden_buyer_promo";

        public const int PRICE_NORMAL = 350;
        public const int PRICE_SILVER = 5;
        public const int PRICE_GOLDEN = 10;
        public const int PRICE_PREMIUM = 25;
        public const int PRICE_HALLOWEEN = 10;

        /// <summary>
        /// Matches the 80 entries of maxXP, one per level.
        /// </summary>
        public const int MAXIMUM_LEVEL = 80;
		/// <summary>
		/// Entry n is 100 + n * 101, so level 1 needs 100, level 2 needs 201 and level 80 needs
		/// 8079; read through GetMaximumXPForLevel with a 1-based level.
		/// </summary>
		private static float[] maxXP =
        {
            100,
            (100 + 1 * 101), (100 + 2 * 101), (100 + 3 * 101), (100 + 4 * 101),
            (100 + 5 * 101), (100 + 6 * 101), (100 + 7 * 101), (100 + 8 * 101), (100 + 9 * 101),
            (100 + 10 * 101), (100 + 11 * 101), (100 + 12 * 101), (100 + 13 * 101), (100 + 14 * 101),
            (100 + 15 * 101), (100 + 16 * 101), (100 + 17 * 101), (100 + 18 * 101), (100 + 19 * 101),
            (100 + 20 * 101), (100 + 21 * 101), (100 + 22 * 101), (100 + 23 * 101), (100 + 24 * 101),
            (100 + 25 * 101), (100 + 26 * 101), (100 + 27 * 101), (100 + 28 * 101), (100 + 29 * 101),
            (100 + 30 * 101), (100 + 31 * 101), (100 + 32 * 101), (100 + 33 * 101), (100 + 34 * 101),
            (100 + 35 * 101), (100 + 36 * 101), (100 + 37 * 101), (100 + 38 * 101), (100 + 39 * 101),
            (100 + 40 * 101), (100 + 41 * 101), (100 + 42 * 101), (100 + 43 * 101), (100 + 44 * 101),
            (100 + 45 * 101), (100 + 46 * 101), (100 + 47 * 101), (100 + 48 * 101), (100 + 49 * 101),
            (100 + 50 * 101), (100 + 51 * 101), (100 + 52 * 101), (100 + 53 * 101), (100 + 54 * 101),
            (100 + 55 * 101), (100 + 56 * 101), (100 + 57 * 101), (100 + 58 * 101), (100 + 59 * 101),
            (100 + 60 * 101), (100 + 61 * 101), (100 + 62 * 101), (100 + 63 * 101), (100 + 64 * 101),
            (100 + 65 * 101), (100 + 66 * 101), (100 + 67 * 101), (100 + 68 * 101), (100 + 69 * 101),
            (100 + 70 * 101), (100 + 71 * 101), (100 + 72 * 101), (100 + 73 * 101), (100 + 74 * 101),
            (100 + 75 * 101), (100 + 76 * 101), (100 + 77 * 101), (100 + 78 * 101), (100 + 79 * 101)
        };
        /// <summary>
        /// Read through GetPriceForUpgrade with a 1-based level, so level 1 costs 100 and level 5
        /// costs 1000000.
        /// </summary>
        private static int[] priceUpgrade = { 100, 1000, 10000, 100000, 1000000 };
		/// <summary>
		/// Five-entry public tables, the same length as priceUpgrade; heal values are negative
		/// while the others are positive.
		/// </summary>
		public static int[] damageUpgrade = { 50, 100, 150, 200, 250 };
		public static int[] healUpgrade = { -100, -150, -200, -300, -400 };
		public static int[] blackUpgrade = { 1, 2, 3, 4, 5 };

        /// <summary>
        /// Values other than the two target types return an empty string, so callers get blank text
        /// rather than an error.
        /// </summary>
        public static string TargetString(int targetType)
        {
            switch (targetType)
            {
                case (int)MonsterSkill.TargetTypes.SINGLE_TARGET:
                    return "Single";
                case (int)MonsterSkill.TargetTypes.MULTIPLE_TARGET:
                    return "Splash";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as TargetString: the five speed values map to labels and anything else to
        /// an empty string.
        /// </summary>
        public static string SpeedString(int speedValue)
        {
            switch (speedValue)
            {
                case (int)MonsterSkill.SpeedValue.VERY_SLOW:
                    return "Very Slow";
                case (int)MonsterSkill.SpeedValue.SLOW:
                    return "Slow";
                case (int)MonsterSkill.SpeedValue.NORMAL:
                    return "Normal";
                case (int)MonsterSkill.SpeedValue.FAST:
                    return "Fast";
                case (int)MonsterSkill.SpeedValue.VERY_FAST:
                    return "Very Fast";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same pattern for range values, with an empty string for unknown input.
        /// </summary>
        public static string RangeString(int rangeValue)
        {
            switch (rangeValue)
            {
                case (int)MonsterSkill.RangeValue.VERY_SHORT:
                    return "Very Short";
                case (int)MonsterSkill.RangeValue.SHORT:
                    return "Short";
                case (int)MonsterSkill.RangeValue.NORMAL:
                    return "Normal";
                case (int)MonsterSkill.RangeValue.FAR:
                    return "Far";
                case (int)MonsterSkill.RangeValue.VERY_FAR:
                    return "Very Far";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gives a whole-number money string with thousands grouping but no currency sign,
        /// following the current culture's number format.
        /// </summary>
        public static string MoneyString(int money)
        {
            // "C0" formats as currency with zero decimals, so 1234567 becomes "$1,234,567" under a
            // US culture.
            string result = money.ToString("C0");
            // Removing the culture's own currency symbol and trimming leaves "1,234,567"; Trim
            // also drops any space some cultures put between symbol and digits.
            result = result.Replace(System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol, string.Empty).Trim();
            return result;
        }

        /// <summary>
        /// Takes a 1-based level; 5 reads index 4 and returns 504.
        /// </summary>
        public static float GetMaximumXPForLevel(int level)
        {
            level--;
            // Levels of 0 or below are clamped to the first entry, so they return 100.
            if (level < 0) level = 0;
            // Levels above MAXIMUM_LEVEL return 0 instead of reading past the array.
            if (level >= maxXP.Length) return 0.0f;
            return maxXP[level];
        }

        /// <summary>
        /// Finds the monster's name from its code, loads the matching prefab under "Monsters/"
        /// through CacheObject and reads the star value from its Monsters component.
        /// </summary>
        public static int GetStarNumberOfMonster(int monsterCode)
        {
            string monsterName = Dictionary.MonsterDict.MonsterName[monsterCode];
            GameObject obj = CacheObject.Instance.GetResourcesLoad("Monsters/" + monsterName);
            Monster.Monsters monster = obj.GetComponent<Monster.Monsters>();
            return monster.star;
        }

        /// <summary>
        /// Same 1-based, clamp-low, zero-above-range lookup as GetMaximumXPForLevel: 3 returns
        /// 10000, 0 returns 100 and 6 or more returns 0.
        /// </summary>
        public static int GetPriceForUpgrade(int level)
        {
            level--;
            if (level < 0) level = 0;
            if (level >= priceUpgrade.Length) return 0;
            return priceUpgrade[level];
        }

        /// <summary>
        /// Field types 1 to 6 have a description, with 2 and 5 sharing the same text; any other
        /// value returns an empty string.
        /// </summary>
        public static string GetFieldStatusText(int type)
        {
            switch (type)
            {
                case 1:
                    return "Green souls is easier to get.";
                case 2:
                    return "Blocks in the edge is frozen.";
                case 3:
                    return "Increase damage from [FIRE] type.";
                case 4:
                    return "Desert is covered HAZARD situation.";
                case 5:
                    return "Blocks in the edge is frozen.";
                case 6:
                    return "Halloween Empire is running rampage.";
            }
            return string.Empty;
        }

        public static void Log(string txt)
        {
        }

        /// <summary>
        /// Writes local save data only when both tutorial flags are finished and a username exists;
        /// otherwise nothing is written.
        /// </summary>
        public static void SaveData()
        {
            // Either tutorial flag still unset stops the save, so progress made during the
            // tutorials is not stored by this call.
            if (!App.GetInstance().tutorialEnd || !App.GetInstance().tutorialUpgradeEnd)
                return;

            if (PlayerData.username == string.Empty)
                return;

            SaveLocal.Save();
        }

        /// <summary>
        /// Sends a Unity Analytics custom event named after the view, with one "view" field set to
        /// 1.
        /// </summary>
        public static void SendAnalyticView(string name)
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("view", 1);
            Analytics.CustomEvent(name, eventData);
        }

        /// <summary>
        /// The category becomes the event name and action, label and value become its fields.
        /// </summary>
        public static void SendAnalyticEvent(string categ, string act, string label, long val)
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("act", act);
            eventData.Add("label", label);
            eventData.Add("val", val);
            Analytics.CustomEvent(categ, eventData);
        }

		/// <summary>
		/// Receipt and signature default to fixed strings when the caller leaves them out.
		/// </summary>
		public static void SendAnalyticTransaction(string productId, decimal price, string currency, string receipt="MANAGED", string signature="SS")
		{
            Analytics.Transaction (productId, price, currency, receipt, signature);
		}

        /// <summary>
        /// The server side of a PvP match is always id 0 and the client side is id 1.
        /// </summary>
        public static int GetPvPId(bool isServer)
        {
            return isServer ? 0 : 1;
        }

        /// <summary>
        /// Gives the id of this device's own character or the opponent's: as client the player is 1
        /// and the enemy 0; as server the player is 0 and the enemy 1. The -1 start value is always
        /// replaced.
        /// </summary>
        public static int GetIDFor(bool isEnemy)
        {
            int charID = -1;
            if (StageData.asClient)
            {
                if (isEnemy) charID = GetPvPId (true);  // invert of client
                else charID = GetPvPId (false);
            }
            else
            {
                if (isEnemy) charID = GetPvPId (false); // server
                else charID = GetPvPId (true);
            }
            return charID;
        }

        /// <summary>
        /// Loads a save record from the server into PlayerData and StageData: scalar stats first,
        /// then each bracketed list, then the refresh calls that rebuild derived state from the
        /// loaded arrays.
        /// </summary>
        public static void ProcessSaveDataFromServer(RenleLia.SaveDataInput nSaveData)
        {
            PlayerData.hasTutorial = nSaveData.showTutorial;
            PlayerData.dateFill = nSaveData.dateFill;
            PlayerData.stat_life = nSaveData.life;
            PlayerData.stat_lv_fire = nSaveData.levelFire;
            PlayerData.stat_lv_blizzard = nSaveData.levelBlizzard;
            PlayerData.stat_lv_thunder = nSaveData.levelThunder;
            PlayerData.stat_lv_vine = nSaveData.levelVine;
            PlayerData.stat_lv_blackhole = nSaveData.levelBlackhole;
            PlayerData.stat_lv_heal = nSaveData.levelHeal;
            PlayerData.stat_xp = nSaveData.exp;
            PlayerData.stat_level = nSaveData.level;
            PlayerData.stat_money = nSaveData.money;
            PlayerData.stat_gem = nSaveData.gem;
            StageData.totalUnlockedLevel = nSaveData.totalUnlockedLevel;
            // Runs after every stat and upgrade level is set, so derived stats come from the new
            // values.
            PlayerData.RefreshStat();

            // The inventory size must be set and MakeEmptyInventory called before the inventory
            // loops below, which write into PlayerData.inventory, xp_inventory, lv_inventory and
            // isnew_inventory for totalPlayerInventory entries.
            PlayerData.totalPlayerInventory = nSaveData.inventorySize;
            PlayerData.MakeEmptyInventory(PlayerData.totalPlayerInventory);

            // The same variable holds each decoded list in turn; each list is read against the
            // length of the array it fills.
            string[] monsterUnlocked = Utils.SplitArrayString(nSaveData.monsterUnlocked);
            int totalMonsters = PlayerData.has_monster_already.Length;
            for (int i = 0; i < totalMonsters; i++)
            {
                // When the stored list is shorter than the array, the remaining entries keep their
                // current values instead of being reset.
                if (i >= monsterUnlocked.Length) continue;
                // Only the exact text "1" counts as unlocked; anything else, including " 1" with a
                // space, becomes false.
                PlayerData.has_monster_already[i] = (monsterUnlocked[i] == "1") ? true : false;
            }

            monsterUnlocked = Utils.SplitArrayString(nSaveData.monsterUsed);
            totalMonsters = PlayerData.indexMonsterInUse.Length;
            for (int i = 0; i < totalMonsters; i++)
            {
                if (i >= monsterUnlocked.Length) continue;
                int usedMonstersID = -1;
                // An entry that does not parse as an integer becomes -1; for example "[4,x,7]"
                // gives 4, -1, 7.
                if (int.TryParse(monsterUnlocked[i], out usedMonstersID))
                    PlayerData.indexMonsterInUse[i] = usedMonstersID;
                else
                    PlayerData.indexMonsterInUse[i] = -1;
            }

            // All four inventory lists are read with totalPlayerInventory as the bound, so their
            // indexes line up slot by slot.
            totalMonsters = PlayerData.totalPlayerInventory;
            monsterUnlocked = Utils.SplitArrayString(nSaveData.inventoryMonster);
            for (int i = 0; i < totalMonsters; i++)
            {
                if (i >= monsterUnlocked.Length) continue;
                int usedMonstersID = -1;
                if (int.TryParse(monsterUnlocked[i], out usedMonstersID))
                    PlayerData.inventory[i] = usedMonstersID;
                else
                    PlayerData.inventory[i] = -1;
            }
            monsterUnlocked = Utils.SplitArrayString(nSaveData.inventoryEXP);
            for (int i = 0; i < totalMonsters; i++)
            {
                if (i >= monsterUnlocked.Length) continue;
                int usedMonstersID = -1;
                if (int.TryParse(monsterUnlocked[i], out usedMonstersID))
                    PlayerData.xp_inventory[i] = usedMonstersID;
                else
                    PlayerData.xp_inventory[i] = -1;
            }
            monsterUnlocked = Utils.SplitArrayString(nSaveData.inventoryLevel);
            for (int i = 0; i < totalMonsters; i++)
            {
                if (i >= monsterUnlocked.Length) continue;
                int usedMonstersID = -1;
                if (int.TryParse(monsterUnlocked[i], out usedMonstersID))
                    PlayerData.lv_inventory[i] = usedMonstersID;
                else
                    PlayerData.lv_inventory[i] = -1;
            }
            monsterUnlocked = Utils.SplitArrayString(nSaveData.inventoryIsNew);
            for (int i = 0; i < totalMonsters; i++)
            {
                if (i >= monsterUnlocked.Length) continue;
                PlayerData.isnew_inventory[i] = (monsterUnlocked[i] == "1") ? true : false;
            }
            // Stage stars use 0 rather than -1 when an entry fails to parse.
            monsterUnlocked = Utils.SplitArrayString(nSaveData.stageStars);
            for (int i = 0; i < StageData.starStage.Length; i++)
            {
                if (i >= monsterUnlocked.Length) continue;
                int val = -1;
                if (int.TryParse(monsterUnlocked[i], out val))
                    StageData.starStage[i] = val;
                else
                    StageData.starStage[i] = 0;
            }
            // Battle point totals are copied straight across with no parsing.
            PlayerData.battle_local_point = nSaveData.totalLocalPoint;
            PlayerData.battle_global_point = nSaveData.totalGlobalPoint;

            // These refreshes come last because they read the team, unlocked monster and star
            // arrays that were just filled.
            PlayerData.RefreshTeam();
            PlayerData.RefreshUnlockedMonster();

            StageData.RefreshStageData();
        }

        /// <summary>
        /// Turns a list such as "[3,-1,7]" into {"3","-1","7"} by cutting the first and last
        /// characters and splitting on commas.
        /// </summary>
        public static string[] SplitArrayString(string inputStr)
        {
            // "[]" is handled on its own because splitting an empty string gives one empty
            // element, not an empty array.
            if (inputStr == "[]")
            {
                return new string[0];
            }
            string _str = inputStr;
            // Substring drops the first character and Remove drops the last, whatever those
            // characters are.
            _str = _str.Substring(1);
            _str = _str.Remove(_str.Length-1);
            return _str.Split(',');
        }

        /// <summary>
        /// Builds a new save record from the current player state, using the same bracketed list
        /// format that SplitArrayString reads back.
        /// </summary>
        public static RenleLia.SaveDataInput NewSaveDataInput(RenleLia.UserDataInput iUser)
        {
            Log ("Create save data for " + iUser.username + " " + iUser.UserDataId);

            RenleLia.SaveDataInput _nSaveData = new RenleLia.SaveDataInput();
            _nSaveData.UserDataId = iUser.UserDataId;
            // Both creation and update times are set to the current UTC time.
            _nSaveData.createdAt = DateTime.UtcNow;
            _nSaveData.updatedAt = DateTime.UtcNow;
            _nSaveData.showTutorial = PlayerData.hasTutorial;
            // Here dateFill is set to the current local time; UpdateSaveDataInput copies
            // PlayerData.dateFill instead.
            _nSaveData.dateFill = DateTime.Now;
            _nSaveData.life = PlayerData.stat_life;
            _nSaveData.levelFire = PlayerData.stat_lv_fire;
            _nSaveData.levelBlizzard = PlayerData.stat_lv_blizzard;
            _nSaveData.levelThunder = PlayerData.stat_lv_thunder;
            _nSaveData.levelVine = PlayerData.stat_lv_vine;
            _nSaveData.levelBlackhole = PlayerData.stat_lv_blackhole;
            _nSaveData.levelHeal = PlayerData.stat_lv_heal;
            // XP is a float in PlayerData but an integer in the record, so it is rounded; 120.6 is
            // stored as 121.
            _nSaveData.exp = Mathf.RoundToInt(PlayerData.stat_xp);
            _nSaveData.level = PlayerData.stat_level;
            _nSaveData.money = PlayerData.stat_money;
            _nSaveData.gem = PlayerData.stat_gem;
            _nSaveData.inventorySize = PlayerData.totalPlayerInventory;

            // Flags are written as 1 or 0 with a comma before every item except the first, so
            // {true,false,true} becomes "[1,0,1]".
            string _dbTemp = "[";
            int l = PlayerData.has_monster_already.Length;
            for (int i = 0; i < l; i++)
            {
                if (i > 0) _dbTemp += ",";
                _dbTemp += (PlayerData.has_monster_already[i])?"1":"0";
            }
            _dbTemp += "]";
            _nSaveData.monsterUnlocked = _dbTemp;

            _dbTemp = "[";
            l = PlayerData.indexMonsterInUse.Length;
            for (int i = 0; i < l; i++)
            {
                if (i > 0) _dbTemp += ",";
                _dbTemp += PlayerData.indexMonsterInUse[i].ToString();
            }
            _dbTemp += "]";
            _nSaveData.monsterUsed = _dbTemp;

            // The four inventory lists are built in one loop so each has exactly
            // totalPlayerInventory items in the same slot order.
            string temp_dbi1 = "[";
            string temp_dbi2 = "[";
            string temp_dbi3 = "[";
            string temp_dbi4 = "[";
            l = PlayerData.totalPlayerInventory;
            for (int i = 0; i < l; i++)
            {
                if (i > 0)
                {
                    temp_dbi1 += ",";
                    temp_dbi2 += ",";
                    temp_dbi3 += ",";
                    temp_dbi4 += ",";
                }
                temp_dbi1 += PlayerData.inventory[i].ToString();
                temp_dbi2 += PlayerData.xp_inventory[i].ToString();
                temp_dbi3 += PlayerData.lv_inventory[i].ToString();
                temp_dbi4 += (PlayerData.isnew_inventory[i])?"1":"0";
            }
            temp_dbi1 += "]";
            temp_dbi2 += "]";
            temp_dbi3 += "]";
            temp_dbi4 += "]";

            _nSaveData.inventoryMonster = temp_dbi1;
            _nSaveData.inventoryEXP = temp_dbi2;
            _nSaveData.inventoryLevel = temp_dbi3;
            _nSaveData.inventoryIsNew = temp_dbi4;
            _nSaveData.totalUnlockedLevel = StageData.totalUnlockedLevel;

            _nSaveData.totalLocalPoint = PlayerData.battle_local_point;
            _nSaveData.totalGlobalPoint = PlayerData.battle_global_point;

            // Star counts for every stage are written in array order, for example "[3,2,0]".
            string stageStars = "[";
            l = StageData.starStage.Length;
            for (int i = 0; i < l; i++)
            {
                if (i > 0) stageStars+=",";
                stageStars += StageData.starStage[i].ToString();
            }
            stageStars += "]";
            _nSaveData.stageStars = stageStars;

            return _nSaveData;
        }

        /// <summary>
        /// Same record layout as NewSaveDataInput, but it returns null when no user is given and
        /// keeps the stored dateFill.
        /// </summary>
        public static RenleLia.SaveDataInput UpdateSaveDataInput(RenleLia.UserDataInput iUser)
        {
            // A null user returns null before any fields are read.
            if (iUser == null) return null;

            Log ("Update save data for " + iUser.username + " " + iUser.UserDataId);

            RenleLia.SaveDataInput _nSaveData = new RenleLia.SaveDataInput();
            _nSaveData.UserDataId = iUser.UserDataId;
            _nSaveData.updatedAt = DateTime.UtcNow;
            _nSaveData.createdAt = DateTime.UtcNow;
            _nSaveData.showTutorial = PlayerData.hasTutorial;
            _nSaveData.dateFill = PlayerData.dateFill;
            _nSaveData.life = PlayerData.stat_life;
            _nSaveData.levelFire = PlayerData.stat_lv_fire;
            _nSaveData.levelBlizzard = PlayerData.stat_lv_blizzard;
            _nSaveData.levelThunder = PlayerData.stat_lv_thunder;
            _nSaveData.levelVine = PlayerData.stat_lv_vine;
            _nSaveData.levelBlackhole = PlayerData.stat_lv_blackhole;
            _nSaveData.levelHeal = PlayerData.stat_lv_heal;
            _nSaveData.exp = Mathf.RoundToInt(PlayerData.stat_xp);
            _nSaveData.level = PlayerData.stat_level;
            _nSaveData.money = PlayerData.stat_money;
            _nSaveData.gem = PlayerData.stat_gem;
            _nSaveData.inventorySize = PlayerData.totalPlayerInventory;
            
            string _dbTemp = "[";
            int l = PlayerData.has_monster_already.Length;
            for (int i = 0; i < l; i++)
            {
                if (i > 0) _dbTemp += ",";
                _dbTemp += (PlayerData.has_monster_already[i])?"1":"0";
            }
            _dbTemp += "]";
            _nSaveData.monsterUnlocked = _dbTemp;

            _dbTemp = "[";
            l = PlayerData.indexMonsterInUse.Length;
            for (int i = 0; i < l; i++)
            {
                if (i > 0) _dbTemp += ",";
                _dbTemp += PlayerData.indexMonsterInUse[i].ToString();
            }
            _dbTemp += "]";
            _nSaveData.monsterUsed = _dbTemp;

            string temp_dbi1 = "[";
            string temp_dbi2 = "[";
            string temp_dbi3 = "[";
            string temp_dbi4 = "[";
            l = PlayerData.totalPlayerInventory;
            for (int i = 0; i < l; i++)
            {
                if (i > 0)
                {
                    temp_dbi1 += ",";
                    temp_dbi2 += ",";
                    temp_dbi3 += ",";
                    temp_dbi4 += ",";
                }
                temp_dbi1 += PlayerData.inventory[i].ToString();
                temp_dbi2 += PlayerData.xp_inventory[i].ToString();
                temp_dbi3 += PlayerData.lv_inventory[i].ToString();
                temp_dbi4 += (PlayerData.isnew_inventory[i])?"1":"0";
            }
            temp_dbi1 += "]";
            temp_dbi2 += "]";
            temp_dbi3 += "]";
            temp_dbi4 += "]";

            _nSaveData.inventoryMonster = temp_dbi1;
            _nSaveData.inventoryEXP = temp_dbi2;
            _nSaveData.inventoryLevel = temp_dbi3;
            _nSaveData.inventoryIsNew = temp_dbi4;
            _nSaveData.totalUnlockedLevel = StageData.totalUnlockedLevel;

            _nSaveData.totalLocalPoint = PlayerData.battle_local_point;
            _nSaveData.totalGlobalPoint = PlayerData.battle_global_point;

            string stageStars = "[";
            l = StageData.starStage.Length;
            for (int i = 0; i < l; i++)
            {
                if (i > 0) stageStars+=",";
                stageStars += StageData.starStage[i].ToString();
            }
            stageStars += "]";
            _nSaveData.stageStars = stageStars;

            return _nSaveData;
        }

        /// <summary>
        /// Monster types are bit flags: Pierce 1, Tank 2, Range 4, Flying 8, Fire 16, Ice 32,
        /// Nature 64, Thunder 128, Light 256, Dark 512, Ghost 1024; each check tests one bit.
        /// </summary>
        public static bool MonsterTypeIsPierce(int type)
        {
            return ((type & 1) > 0);
        }

        public static bool MonsterTypeIsTank(int type)
        {
            return ((type & 2) > 0);
        }

        public static bool MonsterTypeIsRange(int type)
        {
            return ((type & 4) > 0);
        }

        public static bool MonsterTypeIsFlying(int type)
        {
            return ((type & 8) > 0);
        }

        public static bool MonsterTypeIsFire(int type)
        {
            return ((type & 16) > 0);
        }

        public static bool MonsterTypeIsIce(int type)
        {
            return ((type & 32) > 0);
        }

        public static bool MonsterTypeIsNature(int type)
        {
            return ((type & 64) > 0);
        }

        public static bool MonsterTypeIsThunder(int type)
        {
            return ((type & 128) > 0);
        }

        public static bool MonsterTypeIsLight(int type)
        {
            return ((type & 256) > 0);
        }

        public static bool MonsterTypeIsDark(int type)
        {
            return ((type & 512) > 0);
        }

        public static bool MonsterTypeIsGhost(int type)
        {
            return ((type & 1024) > 0);
        }

        /// <summary>
        /// Writes one bracketed label per set flag in fixed order, so 17 gives "[Pierce][Fire]" and
        /// 0 gives an empty string.
        /// </summary>
        public static string GetMonsterType(int type)
        {
            string temp = string.Empty;
            if (MonsterTypeIsPierce(type)) temp += "[Pierce]";
            if (MonsterTypeIsTank(type)) temp += "[Tank]";
            if (MonsterTypeIsRange(type)) temp += "[Range]";
            if (MonsterTypeIsFlying(type)) temp += "[Flying]";
            if (MonsterTypeIsFire(type)) temp += "[Fire]";
            if (MonsterTypeIsIce(type)) temp += "[Ice]";
            if (MonsterTypeIsNature(type)) temp += "[Nature]";
            if (MonsterTypeIsThunder(type)) temp += "[Thunder]";
            if (MonsterTypeIsLight(type)) temp += "[Light]";
            if (MonsterTypeIsDark(type)) temp += "[Dark]";
            if (MonsterTypeIsGhost(type)) temp += "[Ghost]";
            return temp;
        }

        /// <summary>
        /// Begins at 1 and multiplies by 2 or 0.5 for every matching attacker flag and defender
        /// flag pair, so a monster with several flags can pick up several factors before the final
        /// clamp.
        /// </summary>
        public static float GetDamageMultiplierFromType(int atkType, int defType)
        {
            float multiplier = 1.0f;

            // Physical flags: Pierce beats Tank, Tank beats Range, Range beats Flying and Flying
            // beats Pierce, with the reverse pairs halved; all four do half damage to Ghost.
            if (MonsterTypeIsPierce(atkType))
            {
                if (MonsterTypeIsTank(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsFlying(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 0.5f;
            }
            if (MonsterTypeIsTank(atkType))
            {
                if (MonsterTypeIsPierce(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsRange(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 0.5f;
            }
            if (MonsterTypeIsRange(atkType))
            {
                if (MonsterTypeIsTank(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsFlying(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 0.5f;
            }
            if (MonsterTypeIsFlying(atkType))
            {
                if (MonsterTypeIsPierce(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsTank(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsRange(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 0.5f;
            }

            // Elemental cycle: Fire doubles against Nature, Nature against Thunder, Thunder
            // against Ice and Ice against Fire, with the reverse pairs halved; all four double
            // against Ghost.
            if (MonsterTypeIsFire(atkType))
            {
                if (MonsterTypeIsIce(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsNature(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 2.0f;
            }
            if (MonsterTypeIsIce(atkType))
            {
                if (MonsterTypeIsFire(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsThunder(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 2.0f;
            }
            if (MonsterTypeIsNature(atkType))
            {
                if (MonsterTypeIsFire(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsThunder(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 2.0f;
            }
            if (MonsterTypeIsThunder(atkType))
            {
                if (MonsterTypeIsIce(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsNature(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 2.0f;
            }

            // Light and Dark double against each other, halve against their own flag and double
            // against Ghost.
            if (MonsterTypeIsLight(atkType))
            {
                if(MonsterTypeIsLight(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsDark(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 2.0f;
            }
            if (MonsterTypeIsDark(atkType))
            {
                if(MonsterTypeIsLight(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsDark(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 2.0f;
            }

            // Ghost attackers double against each physical flag and halve against each elemental
            // flag, Light, Dark and Ghost.
            if (MonsterTypeIsGhost(atkType))
            {
                if (MonsterTypeIsPierce(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsTank(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsRange(defType))
                    multiplier *= 2.0f;
                if (MonsterTypeIsFlying(defType))
                    multiplier *= 2.0f;

                if (MonsterTypeIsFire(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsIce(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsNature(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsThunder(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsLight(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsDark(defType))
                    multiplier *= 0.5f;
                if (MonsterTypeIsGhost(defType))
                    multiplier *= 0.5f;
            }

            // The product is clamped to between 0.5 and 2. Example: Pierce+Fire (17) against
            // Tank+Nature (66) gives 2 × 2 = 4, stored as 2; Ghost (1024) against Fire+Ghost
            // (1040) gives 0.25, stored as 0.5.
            if (multiplier > 2.0f) multiplier = 2.0f;
            if (multiplier < 0.5f) multiplier = 0.5f;
            return multiplier;
        }

        /// <summary>
        /// True only for the four base variants EXHAUSTED, ARMOR_REDUCTION, SLOW and INFERNO.
        /// </summary>
        public static bool infectHorizontally(int skill)
        {
            switch (skill)
            {
                case (int)MonsterBasicAttack.EXHAUSTED:
                case (int)MonsterBasicAttack.ARMOR_REDUCTION:
                case (int)MonsterBasicAttack.SLOW:
                case (int)MonsterBasicAttack.INFERNO:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for the four _HORIZONTAL variants.
        /// </summary>
        public static bool infectVertically(int skill)
        {
            switch (skill)
            {
                case (int)MonsterBasicAttack.EXHAUSTED_HORIZONTAL:
                case (int)MonsterBasicAttack.ARMOR_REDUCTION_HORIZONTAL:
                case (int)MonsterBasicAttack.SLOW_HORIZONTAL:
                case (int)MonsterBasicAttack.INFERNO_HORIZONTAL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True only for the four _DIAGONAL variants.
        /// </summary>
        public static bool infectDiagonally(int skill)
        {
            switch (skill)
            {
                case (int)MonsterBasicAttack.EXHAUSTED_DIAGONAL:
                case (int)MonsterBasicAttack.ARMOR_REDUCTION_DIAGONAL:
                case (int)MonsterBasicAttack.SLOW_DIAGONAL:
                case (int)MonsterBasicAttack.INFERNO_DIAGONAL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the literal codes 1 to 4, all twelve infection variants and MAGNET; C# rejects
        /// duplicate case labels, so none of the listed enum values can be 1 to 4.
        /// </summary>
        public static bool isUseEnemySkill(int skill)
        {
            switch (skill)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case (int)MonsterBasicAttack.EXHAUSTED:
                case (int)MonsterBasicAttack.ARMOR_REDUCTION:
                case (int)MonsterBasicAttack.SLOW:
                case (int)MonsterBasicAttack.INFERNO:
                case (int)MonsterBasicAttack.EXHAUSTED_HORIZONTAL:
                case (int)MonsterBasicAttack.ARMOR_REDUCTION_HORIZONTAL:
                case (int)MonsterBasicAttack.SLOW_HORIZONTAL:
                case (int)MonsterBasicAttack.INFERNO_HORIZONTAL:
                case (int)MonsterBasicAttack.EXHAUSTED_DIAGONAL:
                case (int)MonsterBasicAttack.ARMOR_REDUCTION_DIAGONAL:
                case (int)MonsterBasicAttack.SLOW_DIAGONAL:
                case (int)MonsterBasicAttack.INFERNO_DIAGONAL:
                case (int)MonsterBasicAttack.MAGNET:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the four auras, STORM, PURIFY and HEALING; every other code returns false.
        /// </summary>
        public static bool isUseSupportSkill(int skill)
        {
            switch (skill)
            {
                case (int)MonsterBasicAttack.AURA_POWER:
                case (int)MonsterBasicAttack.AURA_ARMOR:
                case (int)MonsterBasicAttack.AURA_HEALTH:
                case (int)MonsterBasicAttack.AURA_NORMAL:
                case (int)MonsterBasicAttack.STORM:
                case (int)MonsterBasicAttack.PURIFY:
                case (int)MonsterBasicAttack.HEALING:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads a JSON date of the form "/Date(ms)/" or "/Date(ms+hhmm)/" as milliseconds from
        /// 1970-01-01 and then applies any offset.
        /// </summary>
        public static DateTime converterDateTime(string dateString) {
			DateTime start = new DateTime(1970, 1, 1, 0, 0, 0);
            // Starting at 6 skips "/Date(" and the length minus 8 also drops the closing ")/", so
            // "/Date(1000+0130)/" leaves "1000+0130".
            string temp = dateString.Substring(6, dateString.Length - 8);
            if (temp.Contains("+"))
            {
                string[] stemp = temp.Split('+');
                long ta = long.Parse(stemp[0]);
                start = start.AddMilliseconds(ta);
                // The first two offset digits are hours and the rest are minutes; "1000+0130" adds
                // one second, then 1 hour and 30 minutes.
                int ha = int.Parse(stemp[1].Substring(0, 2));
                int Ma = int.Parse(stemp[1].Substring(2));
                start = start.AddHours(ha);
                start = start.AddMinutes(Ma);
            }
            else if (temp.Contains("-"))
            {
                // A minus sign takes away the offset, so "0-0200" gives the epoch minus 2 hours.
                string[] stemp = temp.Split('-');
                long ta = long.Parse(stemp[0]);
                start = start.AddMilliseconds(ta);
                int ha = int.Parse(stemp[1].Substring(0, 2));
                int Ma = int.Parse(stemp[1].Substring(2));
                start = start.AddHours(-1 * ha);
                start = start.AddMinutes(-1 * Ma);
            }
            else
            {
                // With no offset only the milliseconds are added.
                long stemp = long.Parse(temp);
                start = start.AddMilliseconds(stemp);
            }
			return start;
		}

		/// <summary>
		/// Reverse of converterDateTime without an offset: the milliseconds from 1970-01-01 are cut
		/// to a whole number, so 1.5 seconds after the epoch gives "/Date(1500)/".
		/// </summary>
		public static string deconverterDateTime(DateTime date) {
			var start = new DateTime(1970, 1, 1, 0, 0, 0);

			var t = (date - start).TotalMilliseconds;
			return "/Date(" + (long)t + ")/";
		}

        /// <summary>
        /// Places the player's shaman half the stage's TotemFar to the left of LandPos at a fixed
        /// height; with LandPos 10 and TotemFar 12 the x is 4.
        /// </summary>
        public static Vector3 shamanPlayerLocation()
        {
            Dictionary.StageEntry stageEntry = GetStageEntry();
            return new Vector3(stageEntry.LandPos - stageEntry.TotemFar/2.0f, 8.6f, 0.0f);
        }
        /// <summary>
        /// Mirror of shamanPlayerLocation on the right, giving x 16 with the same numbers.
        /// </summary>
        public static Vector3 shamanEnemyLocation()
        {
            Dictionary.StageEntry stageEntry = GetStageEntry();
            return new Vector3(stageEntry.LandPos + stageEntry.TotemFar/2.0f, 8.6f, 0.0f);
        }

        /// <summary>
        /// The tutorial scene always uses the tutorial entry; otherwise the stage type chooses the
        /// Halloween or the normal stage table.
        /// </summary>
        public static Dictionary.StageEntry GetStageEntry()
        {
            Dictionary.StageEntry stageEntry;
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameAreaTutorial")
            {
                stageEntry = Dictionary.StageDict.tutorStageEntry;
            }
            else if (StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE)
            {
                // currentChosenLevel is 1-based, so level 1 reads index 0.
                stageEntry = Dictionary.StageDict.HalloweenStages[StageData.currentChosenLevel - 1];
            }
            else
            {
                stageEntry = Dictionary.StageDict.stages[StageData.currentChosenLevel - 1];
            }
            return stageEntry;
        }

        /// <summary>
        /// Shows the remaining seven-minute free-summon wait as mm:ss; a summon 2 minutes 30
        /// seconds ago gives "04:30".
        /// </summary>
        public static string TimeTillFreeSummon()
        {
			float _secs = 0; 
			float _minutes = 0;
			// The cooldown ends seven minutes after lastSummon, measured against local time.
			TimeSpan dif = PlayerData.lastSummon.AddMinutes(7.00f) - DateTime.Now;
			// Only the seconds and minutes parts of the TimeSpan are used, so whole hours are not
			// shown.
			_secs = dif.Seconds;
			_minutes = dif.Minutes ;

			// Values under 10 get a leading zero, so 4 minutes and 5 seconds become "04:05".
			string _s = (_minutes < 10.0f)? "0"+_minutes:_minutes+"";
			string _s2 = (_secs < 10.0f)? "0"+_secs:_secs+"";
			
			return _s+":"+_s2;
        }

        /// <summary>
        /// True only once more than seven minutes have passed since lastSummon; exactly seven
        /// minutes still returns false.
        /// </summary>
        public static bool CanFreeSummon()
        {
            if ((DateTime.Now - PlayerData.lastSummon.AddMinutes(7.00f)).TotalSeconds > 0.0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the local date: true in October from day 1 up to the value of BONUS_TUTORIAL (31)
        /// and in November from day 1 to 25.
        /// </summary>
        public static bool isHalloweenEventTime()
        {
            DateTime currentDate = DateTime.Now;
            if (currentDate.Month == 10 && currentDate.Day >= 1 && currentDate.Day <= Common.Utils.BONUS_TUTORIAL ||
                currentDate.Month == 11 && currentDate.Day >= 1 && currentDate.Day <= 25)
            {
                return true;
            }
            return false;
        }

	}
}
