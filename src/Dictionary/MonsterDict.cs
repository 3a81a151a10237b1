/*
 * Holds the monster roster as a static name table whose array index is the monster id, plus static
 * methods that return lists of ids for each star tier and for the Halloween event. Each list
 * method builds a new array on every call, so a caller can reorder or edit the result without
 * changing later results. The ids in the lists index into MonsterName. The Halloween list also
 * depends on StageData.totalHalloweenEventClear, which is read at call time.
 */
using RenleLia;

namespace Dictionary
{
	#region DATA
	public class MonsterDict
	{
		#region CONSTRUCTOR
		public MonsterDict()
		{
		}
		#endregion // CONSTRUCTOR

		#region PUBLIC_DATA
		/// <summary>
		/// An entry's position in this array is the monster id used by every list below, so
		/// existing entries must not be inserted or reordered, only appended. Slot 0 is "none"
		/// rather than a monster, and with entries 0 through 84 the highest valid id is 84.
		/// </summary>
		public static string[] MonsterName = new string[]{
            "none",     //0
            "Pixie",     //1
            "Goblin",     //2
            "Gnoll",     //3
            "Boar",     //4
            "Pocong",     //5
            "Jenglot",     //6
            "JenglotBoss",     //7
            "Imp",     //8
            "Cyclops",     //9
            "IceElemental",     //10
            "FireElemental",     //11
            "Skeleton",     //12
            "Orc",     //13
            "Wolfrider",     //14
            "EarthElemental",     //15
            "Efreet",     //16
            "Elf",     //17
            "Gargoyle",     //18
            "Halfling",     //19
            "Harpy",     //20
            "Kunti",     //21
            "Troglodytes",     //22
            "Troll",     //23
            "Vampire",     //24
            "Zombie",     //25
            "Beholder",     //26
            "PitFiend",     //27
            "Berserker",     //28
            "Mummy",     //29
            "Rogue",     //30
            "Cerberus",     //31
            "Reog",     //32
            "Golem",     //33
            "EarthElementalBoss",     //34
            "WolfRiderBoss",     //35
            "Dwarf",     //36
            "Druid",     //37
            "Barong",     //38
            "Wraith",     //39
            "WeweGombel",     //40
            "Unicorn",     //41
            "GargoyleBoss",     //42
            "IceElementalBoss",     //43
            "IceElementalBoss2",     //44
            "Abomination",     //45
            "Basilisk",     //46
            "Centaur",     //47
            "Ogre",     //48
            "Behemoth",     //49
            "Genie",     //50
            "Griffin",     //51
            "Minotaur",     //52
            "Naga",     //53
            "Hydra",     //54
            "Bomb",     //55
            "Joker",     //56    
            "Manticore",     //57
            "Pegasus",     //58
            "BombBoss",     //59
            "FireElementalBoss",     //60
            "CyclopsBoss",     //61
            "GriffinBoss",     //62
            "UnicornBoss",     //63
            "PegasusBoss",     //64
            "Angel",     //65       
            "Demon",     //66             
            "Garuda",     //67             
            "Leviathan",     //68             
            "Titan",     //69             
            "Viper",     //70             
            "Medusa",     //71             
            "Lich",     //72
            "Seiryu",     //73             
            "Genbu",     //74             
            "Suzaku",     //75             
            "Byakko",     //76
            "Reaper",     //77
            "PumpkinTroop",     //78
            "PumpkinKnight",     //79
            "PumpkinQueen",     //80
            "PumpkinKing",		//81
            "PumpkinKnightBoss",     //82
            "PumpkinQueenBoss",     //83
            "PumpkinKingBoss"		//84
        };
        /// <summary>
        /// Grows the Halloween pool with the event clear count. Under 5 clears it gives 11 ids with
        /// 78 at the front, and the thresholds of 5, 10 and 15 each add the next pumpkin id (79,
        /// 80, 81). The checks run from the highest threshold down, so the first match wins. For
        /// example, 12 clears fails the 15 test, passes the 10 test and returns 13 ids starting 78,
        /// 79, 80.
        /// </summary>
        public static int[] GetHalloweenMonster(bool showAll = false)
        {
            // Every branch below replaces this empty array, so it is never the returned value.
            int[] result = new int[0];
            if (StageData.totalHalloweenEventClear >= 15)
            {
                result = new int[] { 78, 79, 80,81, 8, 21, 29, 5, 12, 6, 13, 24, 25, 40 };
            } else if (StageData.totalHalloweenEventClear >= 10)
            {
                result = new int[] { 78, 79, 80, 8, 21, 29, 5, 12, 6, 13, 24, 25, 40 };
            } else if (StageData.totalHalloweenEventClear >= 5)
            {
                result = new int[] { 78,79, 8, 21, 29, 5, 12, 6, 13, 24, 25, 40 };
            } else
            {
                result = new int[] { 78, 8, 21, 29, 5, 12, 6, 13, 24, 25, 40 };
            }

            return result;
        }

		public static int[] GetStarOneMonster(bool showAll = false)
		{
			// With showAll the list gains id 78, which MonsterName lists as PumpkinTroop, at the
			// end; otherwise the 15 regular one-star ids come back.
			if (showAll)
                return new int[] { 28, 4, 3, 2, 19, 20, 8, 21, 29, 1, 5, 30, 12, 22, 6, 78 };
			else
                return new int[] { 28, 4, 3, 2, 19, 20, 8, 21, 29, 1, 5, 30, 12, 22, 6 };
		}

        public static int[] GetStarTwoMonster(bool showAll = false)
        {
            return new int[] { 26,55,31,36,17,18,13,27,23,24,14,25,40,32 };
        }

        public static int[] GetStarThreeMonster(bool showAll = false)
        {
            return new int[] { 45,46,47,37,15,11,10,33,56,71,48,41,39,38 };
        }

        public static int[] GetStarFourMonster(bool showAll = false)
		{
            // showAll appends id 79, PumpkinKnight, after the 11 regular four-star ids.
            if (showAll)
                return new int[] { 49, 9,16, 50,51, 72,57,52, 53,58, 54, 79 };
            else
                return new int[] { 49, 9, 16, 50, 51,72, 57, 52, 53, 58, 54 };
		}

        public static int[] GetStarFiveMonster(bool showAll = false)
        {
            // showAll appends id 80, PumpkinQueen, after the six five-star ids.
            if(showAll)
                return new int[] { 65, 66, 67, 68, 69, 70, 80 };
            else
                return new int[] { 65, 66, 67, 68, 69, 70 };            
        }

        public static int[] GetStarSixMonster(bool showAll = false)
        {
            // showAll appends id 81, PumpkinKing, after the four six-star ids.
            if (showAll)
                return new int[] { 73, 74, 75, 76, 81 };
            else
                return new int[] { 73, 74, 75, 76 };
        }
        #endregion // PUBLIC_DATA
    }
	#endregion // DATA
} // end namespace
