/*
 * Builds the standard levels, each with ten stages where the last holds a boss, and chains each
 * level to the next level number.
 */
using Oxford.Enemies;
using Oxford.Enemies.Bosses;

namespace Oxford.Levels
{
	/// <summary>
	/// The main run of levels: nine enemies, then a boss on the tenth stage.
	/// </summary>
	public class StandardLevel : Level
	{
		private const int STAGES = 10;
		private const int BOSS_MOD = 10;

		public StandardLevel(int level_number) : base(level_number, STAGES, 1, LevelState.PROGRESSING)
		{
		}

		public override LevelType LevelType { get { return LevelType.STANDARD; } }

		public override bool CanGrind { get { return true; } }

		public override EnemyType[] getStagePattern()
		{
			var pattern = new EnemyType[STAGES];
			// The other nine slots keep the enum default, STANDARD.
			pattern[STAGES - 1] = EnemyType.BOSS;
			return pattern;
		}

		public override Enemy buildEnemy(bool allowSuperLoot)
		{
			base.buildEnemy(allowSuperLoot);
			if(IsLastStage)
			{
				// The boss has ten times the stage's health and gold; for example, 200 health
				// becomes 2000.
				return new Boss(m_health * BOSS_MOD, m_gold * BOSS_MOD, false, false);
			}
			return new Enemy(m_health, m_gold);
		}

		public override Level nextLevel()
		{
			return new StandardLevel(m_level_number + 1);
		}
	}
}
