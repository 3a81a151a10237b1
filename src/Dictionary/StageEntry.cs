/*
 * Holds one stage's settings as public fields that the constructor fills once: description,
 * monster codes, totem HP and distance, land position, enemy pattern string, rewards, and the
 * stage, background and enemy type values.
 */
using System;

namespace Dictionary
{
    public class StageEntry
    {
        public String Desc;
        public int TotalMonsterType, TotemLife;
        public int[] Monsters;
        public int bonusMoney, bonusEXP, bonusMonster1, bonusMonster2, bonusMonster3, bonusMonster4, bonusMonster5;
        public int typeStage, typeBG, typeEnemy, damageEnemy;
        public float TotemFar, LandPos;
        public String EnemyPattern;

        /// <summary>
        /// Parameters after the five reward values are optional; if they are left out, the stage,
        /// background and enemy types default to 1 and enemy damage to 0.
        /// </summary>
        public StageEntry(String Description, int TotalMonster, int MonsterCode1, int MonsterCode2, int MonsterCode3, int MonsterCode4, int MonsterCode5,
                          int MonsterCode6, int MonsterCode7, int MonsterCode8, int MonsterCode9, int MonsterCode10, int TotemHP, float LandMidPos,  
                          float iTotemFar, string Pattern,
                          int RewardMoney, int RewardEXP, int RewardMonster1, int RewardMonster2, int RewardMonster3, int RewardMonster4, int RewardMonster5, 
                          int StageType=1, int BGType=1, int enemType=1, int enemDmg=0)
        {
            Desc = Description;
            TotalMonsterType = TotalMonster;

            // Monsters always gets ten slots, whatever TotalMonster says. TotalMonsterType is
            // stored separately, and nothing here ties it to the ten codes.
            Monsters = new int[10];
            Monsters[0] = MonsterCode1;
            Monsters[1] = MonsterCode2;
            Monsters[2] = MonsterCode3;
            Monsters[3] = MonsterCode4;
            Monsters[4] = MonsterCode5;
            Monsters[5] = MonsterCode6;
            Monsters[6] = MonsterCode7;
            Monsters[7] = MonsterCode8;
            Monsters[8] = MonsterCode9;
            Monsters[9] = MonsterCode10;

            TotemLife = TotemHP;
            LandPos = LandMidPos;
            TotemFar = iTotemFar;
            EnemyPattern = Pattern;

            bonusMoney = RewardMoney;
            bonusEXP = RewardEXP;
            bonusMonster1 = RewardMonster1;
            bonusMonster2 = RewardMonster2;
            bonusMonster3 = RewardMonster3;
            bonusMonster4 = RewardMonster4;
            bonusMonster5 = RewardMonster5;
            typeStage = StageType;
            typeBG = BGType;
            typeEnemy = enemType;
            damageEnemy = enemDmg;

        }
    }
}
