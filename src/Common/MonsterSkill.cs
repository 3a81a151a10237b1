namespace Common
{
	// What a monster's target, attack/movement speed and range fields hold (Monsters uses speed and range as 1..5; Utils names them).
	public static class MonsterSkill
	{
		public enum TargetTypes { SINGLE_TARGET = 1, MULTIPLE_TARGET = 2 }
		public enum SpeedValue { VERY_SLOW = 1, SLOW, NORMAL, FAST, VERY_FAST }
		public enum RangeValue { VERY_SHORT = 1, SHORT, NORMAL, FAR, VERY_FAR }
	}

	// A monster's skill number. Enemy skills infect blocks (MonsterToPuzzle turns 5-8, 17-20 and 21-24 into block status 1-4,
	// 26 stays itself); support skills help the player's board (9 heals blocks). 25 (explode on death) is read by Monsters itself.
	public enum MonsterBasicAttack
	{
		EXHAUSTED = 5, ARMOR_REDUCTION, SLOW, INFERNO,
		HEALING, AURA_POWER, AURA_ARMOR, AURA_HEALTH, AURA_NORMAL, STORM, PURIFY,
		EXHAUSTED_HORIZONTAL = 17, ARMOR_REDUCTION_HORIZONTAL, SLOW_HORIZONTAL, INFERNO_HORIZONTAL,
		EXHAUSTED_DIAGONAL, ARMOR_REDUCTION_DIAGONAL, SLOW_DIAGONAL, INFERNO_DIAGONAL,
		MAGNET = 26
	}
}
