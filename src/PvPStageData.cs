// the PvP stage and what the opponent sent of its shaman and team
public static class PvPStageData {
	public static string chosenServer;

	public static float StagePos = Dictionary.StageDict.pvpStageEntry.LandPos;
	/// <summary>
	/// Static initializers: both positions are read from the stage entry once, when the class is
	/// first used; TotemPos is half of TotemFar.
	/// </summary>
	public static float TotemPos = Dictionary.StageDict.pvpStageEntry.TotemFar / 2f;

	public static int pTotalMonsterType = 4;
	/// <summary>
	/// Four opponent monsters and their levels, matching pTotalMonsterType's starting value.
	/// </summary>
	public static int[] pMonsters = new int[4];
	public static int[] pMonsterLevel = new int[4];
	public static int pTotemLife = 1000;
	public static int pTotemDamage = 100;

	public static int pStatSpellFire;
	public static int pStatSpellBlizzard;
	public static int pStatSpellThunder;
	public static int pStatSpellVine;
	public static int pStatSpellHeal;
	public static int pStatSpellBlackhole;
}
