using System;
using System.Collections.Generic;

namespace Dictionary
{
	// The world map's stages, the Halloween event's, the tutorial's and the PvP arena, in StageEntry's form.
	// EnemyPattern is what BattlePlay.MonsterCall reads: "m<n>" summons Monsters[n-1], "w<seconds>" waits (a wave starts),
	// "f" ends the summons; it repeats from the start unless it ends with "f". Stages whose BattlePlay summons a boss
	// itself (createEnemy(1)) have the boss first.
	public static class StageDict
	{
		// every arena alike: PvP also places its shamans from the chosen stage (Utils.shaman*Location)
		const float LAND_POS = 10f;
		const float TOTEM_FAR = 14f;

		static readonly string[] areaNames = { "Jungle", "Snow", "Lava", "Desert", "Temple" };
		static readonly int[] areaFirstStage = { 1, 16, 29, 42, 55, 68 };
		// each area's monsters from weak to strong, then its bosses (MonsterDict numbers)
		static readonly int[][] areaMonsters = {
			new int[] { 2, 1, 3, 4, 19, 6, 20, 13, 17, 14 },
			new int[] { 12, 22, 36, 23, 18, 31, 10, 38 },
			new int[] { 8, 55, 27, 26, 11, 16, 9, 45 },
			new int[] { 29, 30, 28, 46, 47, 15, 33, 57, 51, 53 },
			new int[] { 39, 37, 71, 41, 72, 52, 58, 54, 49, 50 },
		};
		static readonly int[][] areaBosses = {
			new int[] { 7, 35 }, new int[] { 43, 42, 44 }, new int[] { 60, 59, 61 }, new int[] { 34, 62 }, new int[] { 63, 64 },
		};
		// typeStage of stages 1..67 (BattlePlay.SetStageFromCreator / MissionScreen); an enemy shaman (typeEnemy 2) holds the story's stages
		static readonly int[] stageTypes = {
			1, 1, 1, 1, 2, 1, 3, 1, 6, 9, 1, 4, 8, 3, 5,
			1, 4, 3, 7, 8, 9, 10, 1, 11, 17, 8, 18, 12,
			13, 1, 14, 10, 7, 15, 4, 19, 6, 20, 8, 11, 22,
			10, 17, 13, 18, 21, 23, 1, 19, 24, 14, 20, 8, 9,
			1, 4, 15, 7, 22, 16, 10, 21, 3, 18, 24, 11, 23,
		};
		static readonly int[] shamanStages = { 10, 15, 21, 28, 34, 41, 47, 54, 60, 67 };
		static readonly int[] halloweenMonsters = { 78, 5, 21, 25, 12, 24, 40, 29, 77, 79, 80 };
		static readonly int[] halloweenBosses = { 82, 83, 84 };

		public static StageEntry[] stages = CreateStages();
		public static StageEntry[] HalloweenStages = CreateHalloweenStages();
		public static float[] stagesTimeMaximum = TimeLimits(stages.Length, 180f);
		public static float[] halloweenStagesTimeMaximum = TimeLimits(HalloweenStages.Length, 240f);

		public static StageEntry tutorStageEntry = Entry("Tutorial", new int[] { 2 }, 300, "m1,w10", 100, 50, new int[] { 2 }, 1, 1, 1, 0);
		public static StageEntry pvpStageEntry = Entry("PvP Arena", new int[0], 1000, "f", 200, 100, new int[0], 1, 1, 1, 0);

		static StageEntry[] CreateStages()
		{
			StageEntry[] result = new StageEntry[stageTypes.Length];
			int bossCount = 0, area = 0;
			for (int i = 0; i < result.Length; i++) {
				int stage = i + 1;
				if (stage == areaFirstStage[area + 1]) {
					area++;
					bossCount = 0;
				}
				int type = stageTypes[i];
				int[] pool = areaMonsters[area];
				int place = stage - areaFirstStage[area], areaLength = areaFirstStage[area + 1] - areaFirstStage[area];
				int count = 2 + place / 5;
				int first = place * (pool.Length - count) / areaLength;

				List<int> monsters = new List<int>();
				if (SummonsBoss(type))
					monsters.Add(areaBosses[area][bossCount++ % areaBosses[area].Length]);
				int bossSlots = monsters.Count;
				for (int j = 0; j < count; j++)
					monsters.Add(pool[first + j]);

				bool human = Array.IndexOf(shamanStages, stage) >= 0;
				string pattern = EndsWithWaves(type) ? WavePattern(bossSlots + 1, count, 3 + area, false) : LoopPattern(bossSlots + 1, count, 8 - area);
				result[i] = Entry("Stage " + stage + ": " + areaNames[area], monsters.ToArray(), 500 + 120 * i, pattern,
					100 + 20 * stage, 20 + 10 * stage, monsters.GetRange(bossSlots, count).ToArray(), type, area + 1, human ? 2 : 1, human ? 20 + 2 * stage : 0);
			}
			return result;
		}

		// survive the waves: 25, or 26 with an enemy shaman and a boss in the last wave (stages 5, 10 and 15 give treasure)
		static StageEntry[] CreateHalloweenStages()
		{
			StageEntry[] result = new StageEntry[15];
			for (int i = 0; i < result.Length; i++) {
				int stage = i + 1, count = 2 + i / 4;
				bool boss = stage % 5 == 0;
				List<int> monsters = new List<int>();
				if (boss)
					monsters.Add(halloweenBosses[stage / 5 - 1]);
				int bossSlots = monsters.Count;
				for (int j = 0; j < count; j++)
					monsters.Add(halloweenMonsters[(i * 2 / 3 + j) % halloweenMonsters.Length]);

				result[i] = Entry("Halloween Night " + stage, monsters.ToArray(), 1000 + 300 * i, WavePattern(bossSlots + 1, count, 3 + i / 3, boss),
					200 + 50 * stage, 50 + 20 * stage, monsters.GetRange(bossSlots, count).ToArray(), boss ? 26 : 25, 6, boss ? 2 : 1, boss ? 50 + 5 * stage : 0);
			}
			return result;
		}

		// the types whose BattlePlay.StartBattleCall summons Monsters[0] as a boss
		static bool SummonsBoss(int type)
		{
			return type == 2 || type == 5 || type == 9 || type == 11 || type == 12 || type == 16 || type == 22 || type == 23;
		}

		// the types told as waves to survive, and 2 (won once the summons end and the fairy is saved)
		static bool EndsWithWaves(int type)
		{
			return type == 2 || type == 4 || type == 8 || type == 18 || type == 19;
		}

		// each monster in turn, then all at once as an incoming wave; repeats
		static string LoopPattern(int firstMonster, int count, int gap)
		{
			List<string> calls = new List<string>();
			for (int j = 0; j < count; j++) {
				calls.Add("m" + (firstMonster + j));
				calls.Add("w" + gap);
			}
			for (int j = 0; j < count; j++)
				calls.Add("m" + (firstMonster + j));
			calls.Add("w12");
			return string.Join(",", calls.ToArray());
		}

		// waves of growing size 12 seconds apart, the boss (Monsters[0]) joining the last one; then the summons end
		static string WavePattern(int firstMonster, int count, int waves, bool bossInLastWave)
		{
			List<string> calls = new List<string>();
			int next = 0;
			for (int w = 1; w <= waves; w++) {
				if (w > 1)
					calls.Add("w12");
				if (w == waves && bossInLastWave)
					calls.Add("m1");
				for (int j = 0; j <= w; j++)
					calls.Add("m" + (firstMonster + next++ % count));
			}
			calls.Add("f");
			return string.Join(",", calls.ToArray());
		}

		// challenge mode's time limit: a little more for each later stage
		static float[] TimeLimits(int total, float first)
		{
			float[] result = new float[total];
			for (int i = 0; i < total; i++)
				result[i] = first + 2 * i;
			return result;
		}

		static StageEntry Entry(string desc, int[] monsters, int totemLife, string pattern, int money, int exp, int[] bonusMonsters,
		                        int type, int bg, int enemyType, int enemyDamage)
		{
			int[] m = new int[10];
			monsters.CopyTo(m, 0);
			int[] b = new int[5];
			Array.Copy(bonusMonsters, b, Math.Min(5, bonusMonsters.Length));
			return new StageEntry(desc, monsters.Length, m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8], m[9], totemLife, LAND_POS, TOTEM_FAR,
				pattern, money, exp, b[0], b[1], b[2], b[3], b[4], type, bg, enemyType, enemyDamage);
		}
	}
}
