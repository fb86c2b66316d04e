/*
 * Defines a six-stage level type with a fixed enemy pattern, no grinding and no next level. Odd
 * stages are NEW_ENEMY and even stages PROGRESSING. buildEnemy makes a boss in PROGRESSING stages
 * and a standard enemy otherwise. Health and gold multipliers are picked by stage pair.
 */
using System;
using Oxford.Enemies;
using Oxford.Balance;
using Oxford.GameMath;
using Oxford.Levels;
using Oxford.Enemies.Bosses;

namespace Oxford.Levels.Dungeons
{
	public class Dungeon : Level
    {
        public Dungeon(int level_number) : base(level_number, 6, 1, LevelState.NEW_ENEMY)
        {}

        public override LevelType LevelType
        {
            get
            {
                return LevelType.DUNGEON;
            }
        }

        public override bool CanGrind
        {
            get
            {
                return false;
            }
        }

        public override EnemyType[] getStagePattern()
        {
            return new EnemyType[] {
                EnemyType.STANDARD,
                EnemyType.MINI_BOSS,
                EnemyType.STANDARD,
                EnemyType.MINI_BOSS,
                EnemyType.STANDARD,
                EnemyType.BOSS
            };
        }

        private static readonly int[] BOSS_HEALTH_MODS = { 10, 20, 30 };
        private static readonly int[] HEALTH_MODS = { 4, 6, 8 };
        private static readonly int[] GOLD_MODS = { 1, 1, 25 };
        private const float HEALTH_PER_LEVEL_MOD = 1.57f;

        public override void nextStage()
        {
            // Unlike the base class, every call advances the stage; stage 2 becomes PROGRESSING
            // and stage 3 NEW_ENEMY.
            m_stage_number++;
            State = m_stage_number % 2 == 1 ? LevelState.NEW_ENEMY : LevelState.PROGRESSING;
        }

        public override Enemy buildEnemy(bool allowSuperLoot)
        {
            // The base call refreshes m_health and m_gold before they are scaled.
            base.buildEnemy(allowSuperLoot);
            // Stages 1-2 map to index 0, 3-4 to 1 and 5-6 to 2. Stage 6 gives a boss with health
            // x30 and gold x25; stage 5 gives an enemy with health x8 and base gold.
            int healthIndex = (m_stage_number - 1) / 2 % BOSS_HEALTH_MODS.Length;
            if(State == LevelState.PROGRESSING)
            {
                Console.WriteLine("(OX) Build Boss with Health: {0}", m_health.ToReadable());
                // !IsLastStage is false only for the final boss.
                return new Boss(m_health * BOSS_HEALTH_MODS[healthIndex], m_gold * GOLD_MODS[healthIndex], !IsLastStage, true);
            }
            else
            {
                Console.WriteLine("(OX) Build Enemy with Health: {0}", m_health.ToReadable());
                return new Enemy(m_health * HEALTH_MODS[healthIndex], m_gold);
            }
        }

        public override Level nextLevel()
        {
            return null;
        }
    }


}
