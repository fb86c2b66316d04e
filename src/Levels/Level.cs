/*
 * Base class for levels. Tracks level number, stage, stage count and state, and derives enemy
 * health and gold from registry values. Health is base + multiplier * mod^min(level, crossover) *
 * modLate^max(0, level - crossover). Gold is a share of health that grows with level up to 157,
 * and never drops below 1. buildEnemy caches both; the accessors compute them when nothing is
 * cached.
 */
using System;
using Oxford.Enemies;
using Oxford.Balance;
using Oxford.GameMath;
using Oxford.Util.LitJson;
using Oxford.Managers;

namespace Oxford.Levels
{
    public abstract class Level : ILevel, ILevelOperations
    {
		[SerializeField]
		protected int m_level_number;

        [SerializeField]
		protected int m_stage_number;

        [SerializeField]
		protected int m_max_stages;

        protected BigInteger m_health;
		protected BigInteger m_gold; 

	 	public abstract LevelType LevelType { get; }
		public abstract bool CanGrind { get; }
        public abstract EnemyType[] getStagePattern();
        public abstract Level nextLevel();

        internal Level(int level_number, int stage_count, int current_stage, LevelState state )
		{
            State = state;
			m_level_number = level_number;
			m_stage_number = current_stage;
			m_max_stages = stage_count;
			// Computing gold also computes health, but only gold is stored here.
			m_gold = calculateGoldValue();
		}

		/// <summary>
		/// Static, so every level reads the same registry values.
		/// </summary>
		protected static DynamicValue<int> baseHealth = Registry.GetValue<int>("levels.health-base");
        protected static DynamicValue<Rational> healthMultiplier = Registry.GetValue<Rational>("levels.health-multiplier");
        protected static DynamicValue<Rational> healthMod = Registry.GetValue<Rational>("levels.health-mod");
        protected static DynamicValue<Rational> healthModLate = Registry.GetValue<Rational>("levels.health-mod-late");
        protected static DynamicValue<int> lateCrossover = Registry.GetValue<int>("levels.late-crossover");
		protected static DynamicValue<float> superLootChance = Registry.GetValue<float>("enemies.super-loot.chance");

        public int LevelNumber
        {
            get
            {
                return m_level_number;
            }
        }

        public int CurrentStage
        {
            get
            {
                return m_stage_number;
            }
        }

        public int MaxStages
        {
            get
            {
                return m_max_stages;
            }
        }

		public bool IsLastStage
		{
			get
			{
				// True at or past the final stage.
				return m_stage_number >= m_max_stages;
			}
		}

        public LevelState State { get; set; }

		public BigInteger EnemyHealth
		{
			get
			{
                // Until buildEnemy stores a value, health is recomputed on every read.
                if(!m_health.Initialized) {
                    return calculateLevelHealth();
                }
				return m_health;
			}
		}

		public BigInteger GoldValue
		{
			get
			{
				if(!m_gold.Initialized)
				{
					return calculateGoldValue();
				}
				return m_gold;
			}
		}

        public virtual void nextStage()
        {
            // The base class advances only while PROGRESSING.
            if(State == LevelState.PROGRESSING)
            {
                m_stage_number++;
            }
        }

		public virtual BigInteger calculateLevelHealth()
		{
			double mod = Math.Pow(healthMod.Value.ToDouble(), Math.Min(lateCrossover, m_level_number));
			double modLate = Math.Pow(healthModLate.Value.ToDouble(), Math.Max(0, m_level_number - lateCrossover));
			// With mod 1.5, crossover 2, modLate 1.1, base 10 and multiplier 2, level 4 gives 10 +
			// 2 * 2.25 * 1.21 = 15.445, which becomes a BigInteger.
			double preround = baseHealth + healthMultiplier.Value.ToDouble() * mod * modLate;
            var health = new BigInteger(preround);
			LevelManager.Log("enemy health", health);
			return health;
		}

		public BigInteger calculateGoldValue()
		{
            var health = calculateLevelHealth();

            const int MAX_LEVEL = 157;
            var lev = Math.Min(m_level_number, MAX_LEVEL);
            // At level 100 the share is 0.02 + 0.045 = 0.065, so health 1000 gives 65 gold.
            double preround = health.Value * (0.02 + 0.00045 * lev);
            var gold = new BigInteger(preround);
			if(gold < 1) {
                gold = 1;
            }

			// Also updates the cached m_gold as a side effect.
			m_gold = gold;
			return gold;
        }

		public virtual Enemy buildEnemy(bool allowSuperLoot)
        {
			// The base version only refreshes health and gold; subclasses call it before building
			// their enemy.
			m_health = calculateLevelHealth();
			m_gold = calculateGoldValue();
			return null;
		}

        internal void setStage(int stage)
        {
            // Clamped to MaxStages, with no lower bound.
            m_stage_number = Math.Min(stage, MaxStages);
        }
    }
}
