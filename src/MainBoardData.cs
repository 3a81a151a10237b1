// the running battle's board: souls gathered from matched blocks and the battle's state
public static class MainBoardData {
	public static int redSoul;
	public static int greenSoul;
	public static int blueSoul;
	public static int yellowSoul;
	public static int purpleSoul;
	public static int whiteSoul;

	// "playing", "paused"/"Paused", "ending", "waiting", "mission", "story", "tutorial N" or empty
	public static string stateMacine = string.Empty;

	public static bool autoSummon = true;
	public static bool lockPuzzle;
	public static bool manualBattleCamera;
	public static float battleCameraActiveElapse;
}
