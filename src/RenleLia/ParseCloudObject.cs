/*
 * Plain data holders for records exchanged as string-keyed dictionaries. Each class copies its
 * public fields into a new Dictionary<string, object> in ToDictionary and reads them back by the
 * same keys in FromDictionary. Dates go out through Common.Utils.deconverterDateTime and come back
 * by calling ToString on the stored value and passing the text to Common.Utils.converterDateTime.
 * RelationDataInput and UserRelationResult also decode their monsterUsed and inventory strings
 * into per-slot arrays in GetUserMonsters, which must run after those strings are filled.
 */
using System;
using Dictionary;

namespace RenleLia
{
    public class MailDataInput
    {
        public int objectId;
        public int UserDataId;
        public string from;
        public string message;
        public string bonus;
        public bool claimed;
        public DateTime expiredAt;
        public DateTime createdAt;
        public DateTime updatedAt;
        public MailDataInput()
        {
        }

        /// <summary>
        /// Builds a new dictionary on every call, with one key per field. Add throws on a repeated
        /// key, so each key may appear only once here, and any key added must also be read in
        /// FromDictionary under the same spelling.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> ToDictionary()
        {

            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
            dict.Add("objectId", objectId);
            dict.Add("UserDataId", UserDataId);
            dict.Add("from", from);
            dict.Add("message", message);
            dict.Add("bonus", bonus);
            dict.Add("claimed", claimed);
            // Dates are stored as whatever deconverterDateTime returns, not as DateTime;
            // FromDictionary expects that value's ToString text to be readable by
            // converterDateTime.
            dict.Add("expiredAt", Common.Utils.deconverterDateTime(expiredAt));
            dict.Add("createdAt", Common.Utils.deconverterDateTime(createdAt));
            dict.Add("updatedAt", Common.Utils.deconverterDateTime(updatedAt));
            return dict;
        }

        /// <summary>
        /// Reads every key with the indexer, so a missing key throws KeyNotFoundException instead
        /// of leaving the field at its default. The three text fields use Convert.ToString, which
        /// turns a null value into an empty string, while the date lines call ToString on the value
        /// and throw on null. Convert.ToInt32 and Convert.ToBoolean give 0 and false for null.
        /// </summary>
        public void FromDictionary(System.Collections.Generic.Dictionary<string, object> iDict)
        {
            objectId = Convert.ToInt32(iDict["objectId"]);
            UserDataId = Convert.ToInt32(iDict["UserDataId"]);
            from = Convert.ToString(iDict["from"]);
            message = Convert.ToString(iDict["message"]);
            bonus = Convert.ToString(iDict["bonus"]);
            claimed = Convert.ToBoolean(iDict["claimed"]);
            expiredAt = Common.Utils.converterDateTime(iDict["expiredAt"].ToString());
            createdAt = Common.Utils.converterDateTime(iDict["createdAt"].ToString());
            updatedAt = Common.Utils.converterDateTime(iDict["updatedAt"].ToString());
        }
    }

    public class RelationDataInput
    {
        public int objectId;
        public int UserDataId;
        public int friendUserDataId;
        public DateTime createdAt;
        public DateTime updatedAt;
        public int totalUnlockedLevel;
        public string friendUserName;
        public int friendUserLevel;
        public string monsterUsed;
        public string inventoryMonster;
        public int totalDayPassedFromLastRequest;

        /// <summary>
        /// Filled by GetUserMonsters with the inventory type of each of the four used slots, or -1
        /// for an empty or unparsable slot; until that method runs, all four entries are 0.
        /// </summary>
        public int[] monsterUseType = new int[4];
        public RelationDataInput()
        {
        }

        /// <summary>
        /// The field totalDayPassedFromLastRequest is stored under the shorter key
        /// totalDayFromLastRequest, and FromDictionary reads that same key, so the two must be
        /// renamed together. monsterUseType is not written here; GetUserMonsters rebuilds it from
        /// the strings.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> ToDictionary()
        {

            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
            dict.Add("objectId", objectId);
            dict.Add("UserDataId", UserDataId);
            dict.Add("friendUserDataId", friendUserDataId);
            dict.Add("createdAt", Common.Utils.deconverterDateTime(createdAt));
            dict.Add("updatedAt", Common.Utils.deconverterDateTime(updatedAt));
            dict.Add("totalUnlockedLevel", totalUnlockedLevel);
            dict.Add("friendUserName", friendUserName);
            dict.Add("friendUserLevel", friendUserLevel);
            dict.Add("monsterUsed", monsterUsed);
            dict.Add("inventoryMonster", inventoryMonster);
            dict.Add("totalDayFromLastRequest", totalDayPassedFromLastRequest);
            return dict;
        }

        /// <summary>
        /// The string fields call ToString on the stored value, so a null name or monster string
        /// throws NullReferenceException rather than becoming empty.
        /// </summary>
        public void FromDictionary(System.Collections.Generic.Dictionary<string, object> iDict)
        {
            objectId = Convert.ToInt32(iDict["objectId"]);
            UserDataId = Convert.ToInt32(iDict["UserDataId"]);
            friendUserDataId = Convert.ToInt32(iDict["friendUserDataId"]);
            createdAt = Common.Utils.converterDateTime(iDict["createdAt"].ToString());
            updatedAt = Common.Utils.converterDateTime(iDict["updatedAt"].ToString());
            totalUnlockedLevel = Convert.ToInt32(iDict["totalUnlockedLevel"]);
            friendUserName = iDict["friendUserName"].ToString();
            friendUserLevel = Convert.ToInt32(iDict["friendUserLevel"]);
            monsterUsed = iDict["monsterUsed"].ToString();
            inventoryMonster = iDict["inventoryMonster"].ToString();
            totalDayPassedFromLastRequest = Convert.ToInt32(iDict["totalDayFromLastRequest"]);
        }

        /// <summary>
        /// Decodes the team in two passes. The first turns up to four monsterUsed entries into
        /// inventory positions, and the second looks each position up in inventoryMonster and
        /// stores the parsed value in monsterUseType. For example, if monsterUsed splits into "2",
        /// "0", "x" and inventoryMonster into "5", "12", "7", the positions become 2, 0, -1, -1 and
        /// monsterUseType becomes 7, 5, -1, -1.
        /// </summary>
        public void GetUserMonsters()
        {
            int[] result;
            result = new int[] { -1, -1, -1, -1 };

            string[] temp;
            temp = Common.Utils.SplitArrayString(monsterUsed);

            int max;
            max = 4;
            for (int i = 0; i < max; i++)
            {
                // Fewer than four entries leave the remaining slots at -1, and entries past the
                // fourth are ignored.
                if (i >= temp.Length)
                {
                    continue;
                }
                int tempInt;
                tempInt = -1;
                // TryParse writes 0 into tempInt on failure, so the conditional is what maps a
                // non-numeric entry to -1 rather than to position 0.
                result[i] = int.TryParse(temp[i], out tempInt) ? tempInt : -1;
            }

            temp = Common.Utils.SplitArrayString(inventoryMonster);
            for (int i = 0; i < max; i++)
            {
                int monsterIndex = result[i];
                monsterUseType[i] = -1;
                // Any negative position, whether the -1 default or a parsed negative number,
                // counts as an empty slot and skips the lookup.
                if (monsterIndex < 0)
                {
                    continue;
                }
                int tempInt = -1;
                // Each position must be below the number of inventoryMonster entries. A larger one
                // throws IndexOutOfRangeException and leaves the later slots with their earlier
                // values.
                monsterUseType[i] = int.TryParse(temp[monsterIndex], out tempInt) ? tempInt : -1;
            }
        }
    }
    /// <summary>
    /// The inventory, monsterUsed, monsterUnlocked and stageStars fields are kept as single encoded
    /// strings and pass through both dictionary methods unchanged, with no parsing in this class.
    /// </summary>
    public class SaveDataInput
    {
        public int objectId;
        public int UserDataId;
        public DateTime dateFill;
        public int life;
        public int exp;
        public int level;
        public int money;
        public int gem;
        public int inventorySize;
        public int levelBlackhole;
        public int levelBlizzard;
        public int levelFire;
        public int levelHeal;
        public int levelThunder;
        public int levelVine;
        public string inventoryMonster;
        public string inventoryEXP;
        public string inventoryLevel;
        public string inventoryIsNew;
        public string monsterUsed;
        public string monsterUnlocked;
        public string stageStars;
        public bool showTutorial;
        public int totalUnlockedLevel;
        public int totalLocalPoint;
        public int totalGlobalPoint;
        public DateTime createdAt;
        public DateTime updatedAt;
        public string halloweenStageStars;
        public int totalPumpkin;
        public DateTime lastSummonTime;
        public SaveDataInput()
        {
        }

        /// <summary>
        /// Writes the three dates through deconverterDateTime and every other listed field as its
        /// raw value, so the dictionary holds ints, bools and strings alongside the converted
        /// dates.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> ToDictionary()
        {

            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
            dict.Add("objectId", objectId);
            dict.Add("UserDataId", UserDataId);
            dict.Add("dateFill", Common.Utils.deconverterDateTime(dateFill));
            dict.Add("life", life);
            dict.Add("exp", exp);
            dict.Add("level", level);
            dict.Add("money", money);
            dict.Add("gem", gem);
            dict.Add("inventorySize", inventorySize);
            dict.Add("levelBlackhole", levelBlackhole);
            dict.Add("levelBlizzard", levelBlizzard);
            dict.Add("levelFire", levelFire);
            dict.Add("levelHeal", levelHeal);
            dict.Add("levelThunder", levelThunder);
            dict.Add("levelVine", levelVine);

            dict.Add("inventoryMonster", inventoryMonster);
            dict.Add("inventoryEXP", inventoryEXP);
            dict.Add("inventoryLevel", inventoryLevel);
            dict.Add("inventoryIsNew", inventoryIsNew);
            dict.Add("monsterUsed", monsterUsed);
            dict.Add("monsterUnlocked", monsterUnlocked);
            dict.Add("stageStars", stageStars);
            dict.Add("showTutorial", showTutorial);
            dict.Add("totalUnlockedLevel", totalUnlockedLevel);
            dict.Add("totalLocalPoint", totalLocalPoint);
            dict.Add("totalGlobalPoint", totalGlobalPoint);
            dict.Add("createdAt", Common.Utils.deconverterDateTime(createdAt));
            dict.Add("updatedAt", Common.Utils.deconverterDateTime(updatedAt));

            return dict;
        }

        /// <summary>
        /// Needs every key that ToDictionary writes. If one key is absent, KeyNotFoundException is
        /// thrown partway through, and the fields before that key are already overwritten while the
        /// rest keep their old values.
        /// </summary>
        public void FromDictionary(System.Collections.Generic.Dictionary<string, object> iDict)
        {
            objectId = Convert.ToInt32(iDict["objectId"]);
            UserDataId = Convert.ToInt32(iDict["UserDataId"]);
            dateFill = Common.Utils.converterDateTime(iDict["dateFill"].ToString());
            life = Convert.ToInt32(iDict["life"]);
            exp = Convert.ToInt32(iDict["exp"]);
            level = Convert.ToInt32(iDict["level"]);
            money = Convert.ToInt32(iDict["money"]);
            gem = Convert.ToInt32(iDict["gem"]);
            inventorySize = Convert.ToInt32(iDict["inventorySize"]);
            levelBlackhole = Convert.ToInt32(iDict["levelBlackhole"]);
            levelBlizzard = Convert.ToInt32(iDict["levelBlizzard"]);
            levelFire = Convert.ToInt32(iDict["levelFire"]);
            levelHeal = Convert.ToInt32(iDict["levelHeal"]);
            levelThunder = Convert.ToInt32(iDict["levelThunder"]);
            levelVine = Convert.ToInt32(iDict["levelVine"]);

            inventoryMonster = iDict["inventoryMonster"].ToString();
            inventoryEXP = iDict["inventoryEXP"].ToString();
            inventoryLevel = iDict["inventoryLevel"].ToString();
            inventoryIsNew = iDict["inventoryIsNew"].ToString();
            monsterUsed = iDict["monsterUsed"].ToString();
            monsterUnlocked = iDict["monsterUnlocked"].ToString();
            stageStars = iDict["stageStars"].ToString();
            showTutorial = Convert.ToBoolean(iDict["showTutorial"]);
            totalUnlockedLevel = Convert.ToInt32(iDict["totalUnlockedLevel"]);
            totalLocalPoint = Convert.ToInt32(iDict["totalLocalPoint"]);
            totalGlobalPoint = Convert.ToInt32(iDict["totalGlobalPoint"]);
            createdAt = Common.Utils.converterDateTime(iDict["createdAt"].ToString());
            updatedAt = Common.Utils.converterDateTime(iDict["updatedAt"].ToString());
        }
    }

    public class TransactionDataInput
    {
        public int objectId;
        public int UserDataId;
        public string itemType;
        public decimal price;
        public string priceType;
        public string supplier;
        public bool claimed;
        public DateTime createdAt;
        public DateTime updatedAt;

        public TransactionDataInput()
        {
        }

        public System.Collections.Generic.Dictionary<string, object> ToDictionary()
        {

            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();
            dict.Add("objectId", objectId);
            dict.Add("UserDataId", UserDataId);
            dict.Add("itemType", itemType);
            // price is written as the decimal itself, not as text; FromDictionary accepts either
            // form because it goes through ToString.
            dict.Add("price", price);
            dict.Add("priceType", priceType);
            dict.Add("supplier", supplier);
            dict.Add("claimed", claimed);
            dict.Add("createdAt", Common.Utils.deconverterDateTime(createdAt));
            dict.Add("updatedAt", Common.Utils.deconverterDateTime(updatedAt));
            return dict;
        }

        public void FromDictionary(System.Collections.Generic.Dictionary<string, object> iDict)
        {
            objectId = Convert.ToInt32(iDict["objectId"]);
            UserDataId = Convert.ToInt32(iDict["UserDataId"]);
            itemType = iDict["itemType"].ToString();
            // The value is turned into text and then parsed by Convert.ToDecimal(string), which
            // reads the text with the current culture's number format; text that does not match
            // that format throws FormatException.
            price = Convert.ToDecimal(iDict["price"].ToString());
            priceType = iDict["priceType"].ToString();
            supplier = iDict["supplier"].ToString();
            claimed = Convert.ToBoolean(iDict["claimed"]);
            createdAt = Common.Utils.converterDateTime(iDict["createdAt"].ToString());
            updatedAt = Common.Utils.converterDateTime(iDict["updatedAt"].ToString());
        }
    }

    public class UserDataInput
    {
        /// <summary>
        /// The field initializers give a new instance UserDataId -1, empty strings, and both
        /// timestamps set to the UTC time of construction, so ToDictionary on an unfilled object
        /// writes no null strings.
        /// </summary>
        public int UserDataId = -1;
        public string username = string.Empty;
        public string password = string.Empty;
        public string authdata = string.Empty;
        public bool emailVerified;
        public string email = string.Empty;
        public DateTime createdAt = System.DateTime.UtcNow;
        public DateTime updatedAt = System.DateTime.UtcNow;


        public System.Collections.Generic.Dictionary<string, object> ToDictionary()
        {

            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();

            dict.Add("UserDataId", UserDataId);
            dict.Add("username", username);
            dict.Add("password", password);
            dict.Add("authdata", authdata);
            dict.Add("emailVerified", emailVerified);
            dict.Add("email", email);
            dict.Add("createdAt", Common.Utils.deconverterDateTime(createdAt));
            dict.Add("updatedAt", Common.Utils.deconverterDateTime(updatedAt));
            return dict;
        }

        /// <summary>
        /// Every field is overwritten, including the initializer defaults; a null username,
        /// password, authdata or email value throws on ToString.
        /// </summary>
        public void FromDictionary(System.Collections.Generic.Dictionary<string, object> iDict)
        {
            UserDataId = Convert.ToInt32(iDict["UserDataId"]);
            username = iDict["username"].ToString();
            password = iDict["password"].ToString();
            authdata = iDict["authdata"].ToString();
            emailVerified = Convert.ToBoolean(iDict["emailVerified"]);
            email = iDict["email"].ToString();
            createdAt = Common.Utils.converterDateTime(iDict["createdAt"].ToString());
            updatedAt = Common.Utils.converterDateTime(iDict["updatedAt"].ToString());
        }
    }
    public class UserRelationResult
    {
        public int UserDataId;
        public string username;
        public int level;
        public string monsterUsed;
        public string inventoryMonster;
        public string inventoryLevel;
        
        /// <summary>
        /// GetUserMonsters fills both arrays slot for slot with monsterUsed; neither array is part
        /// of the dictionary form.
        /// </summary>
        public int[] monsterUseType = new int[4];
        public int[] monsterUseLevel = new int[4];

        public UserRelationResult()
        {
        }

        public System.Collections.Generic.Dictionary<string, object> ToDictionary()
        {

            System.Collections.Generic.Dictionary<string, object> dict = new System.Collections.Generic.Dictionary<string, object>();

            dict.Add("UserDataId", UserDataId);
            dict.Add("username", username);
            dict.Add("level", level);
            dict.Add("monsterUsed", monsterUsed);
            dict.Add("inventoryMonster", inventoryMonster);
            dict.Add("inventoryLevel", inventoryLevel);
            return dict;
        }

        public void FromDictionary(System.Collections.Generic.Dictionary<string, object> iDict)
        {
            UserDataId = Convert.ToInt32(iDict["UserDataId"]);
            username = iDict["username"].ToString();
            level = Convert.ToInt32(iDict["level"]);
            monsterUsed = iDict["monsterUsed"].ToString();
            inventoryMonster = iDict["inventoryMonster"].ToString();
            inventoryLevel = iDict["inventoryLevel"].ToString();
        }

        /// <summary>
        /// Uses the same two-pass decoding as RelationDataInput.GetUserMonsters, plus a third pass
        /// that reads inventoryLevel at the same positions into monsterUseLevel. Continuing the
        /// earlier example with inventoryLevel splitting into "3", "1", "9", the positions 2, 0,
        /// -1, -1 give levels 9, 3, -1, -1.
        /// </summary>
        public void GetUserMonsters()
        {
            int[] result;
            result = new int[] { -1, -1, -1, -1 };

            string[] temp;
            temp = Common.Utils.SplitArrayString(monsterUsed);

            int max;
            max = 4;
            for (int i = 0; i < max; i++)
            {
                if (i >= temp.Length)
                {
                    continue;
                }
                int tempInt;
                tempInt = -1;
                // A non-numeric entry becomes -1, not the 0 that TryParse leaves in tempInt.
                result[i] = int.TryParse(temp[i], out tempInt) ? tempInt : -1;
            }

            temp = Common.Utils.SplitArrayString(inventoryMonster);
            for (int i = 0; i < max; i++)
            {
                int monsterIndex = result[i];
                monsterUseType[i] = -1;
                if (monsterIndex < 0)
                {
                    continue;
                }
                int tempInt = -1;
                // Each non-negative position must fall inside the inventoryMonster list, or the
                // lookup throws IndexOutOfRangeException.
                monsterUseType[i] = int.TryParse(temp[monsterIndex], out tempInt) ? tempInt : -1;
            }

            // inventoryLevel is indexed by the same positions as inventoryMonster, so both strings
            // need at least as many entries as the largest used position.
            temp = Common.Utils.SplitArrayString(inventoryLevel);
            for (int i = 0; i < max; i++)
            {
                int monsterIndex = result[i];
                // The slot is reset to -1 before the check, so an empty slot never keeps a level
                // from an earlier call.
                monsterUseLevel[i] = -1;
                if (monsterIndex < 0)
                {
                    continue;
                }
                int tempInt = -1;
                monsterUseLevel[i] = int.TryParse(temp[monsterIndex], out tempInt) ? tempInt : -1;
            }
        }
    }
} // end namespace
