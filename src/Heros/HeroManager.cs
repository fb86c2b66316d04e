/*
 * Builds one Hero per definition at Start and pairs each with its saved HeroState, then drives the
 * heroes each frame and keeps a shared damage total up to date. Start must run first, because
 * every other method reads m_heros. Every change to a hero's level, unlock, attribute, death or
 * revival ends in updateHeroDPS. That method sums the damage per second of unlocked living heroes
 * into the static HeroDPS and fires the change events, and the tap-damage bump is derived from
 * that total. Deaths come from killHero, which picks a random living unlocked hero. With no
 * connection, killHero adds to DeathDebt instead, up to MAX_DEAD.
 */
using System;
using Oxford;
using Oxford.Heros;
using Oxford.Heros.Attributes;
using Oxford.GameMath;
using Oxford.Balance;
using System.Collections.Generic;
using Oxford.Timing;
using System.Linq;
using Oxford.Util;
using Oxford.Management;
using Oxford.Managers;

namespace Oxford.Heros
{
    public sealed class HeroManager : Manager<HeroManagerState, IHeroManagerData>
	{
		/// <summary>
		/// Upper bound for State.DeathDebt, which killHero raises while there is no connection.
		/// </summary>
		public const int MAX_DEAD = 3;

		// initialized at start
		private Hero[] m_heros;

        /// <summary>
        /// Fired once from Start with the full hero array; HeroesSetUp becomes true right after.
        /// </summary>
        public static readonly DockyardEvent<IHero[]> m_hero_setup = new DockyardEvent<IHero[]>();
        public static readonly DockyardEvent<IHero> m_hero_attack = new DockyardEvent<IHero>();
        /// <summary>
        /// Fired on every updateHeroDPS call, together with m_tap_bump_changed.
        /// </summary>
        public static readonly DockyardEvent m_total_dps_changed = new DockyardEvent();
        public static readonly DockyardEvent m_hero_unlocked = new DockyardEvent();

		/// <summary>
		/// Starts as an empty delegate so updateHeroDPS can invoke it without a null check.
		/// </summary>
		public static event Action m_tap_bump_changed = () => {};

		public static bool HeroesSetUp { get; private set; }
		/// <summary>
		/// Static, so it holds the total from the most recent updateHeroDPS call on any instance.
		/// </summary>
		public static BigInteger HeroDPS { get; internal set; }
        public IHero[] Heros { get { return m_heros; } }
		public int UnlockedCount { get; private set; }
        public int DeadCount { get; private set; }
		public int DeathDebt { get { return State.DeathDebt; } }

		public BigInteger CalculateTapDamageBump()
		{
			// Scales the shared HeroDPS total by the summed per-hero factor below, so the result
			// follows every DPS update.
			return BigInteger.MultiplyFloating(HeroDPS, GetTapDamageBumpFactor());
		}

		public float GetTapDamageBumpFactor()
		{
			// Only unlocked living heroes count, so the factor is 0 when none qualify; the Cast is
			// needed because Heros exposes IHero.
			return
				Heros.Where(h => h.IsUnlocked && h.State.Alive)
                    .Cast<Hero>()
					.Select(a => a.CalculateTapDamageBump())
					.Sum();
		}

		protected override void Start()
		{
			var balanceCost = Data.BalanceStartCost;
			var balanceID = Data.BalanceStartID;
			var definitions = Data.Definitions;

			m_heros = new Hero[definitions.Length];
			for(int i = 0; i < m_heros.Length; i++)
			{
				IHeroDefinition definition = definitions[i];
				HeroState state = GetHeroState(i, definition);

				// Definitions are mutated: balance IDs run consecutively from BalanceStartID in
				// definition order.
				definition.BalanceID = balanceID++;
				// Costs compound, so each hero's cost is the start cost times the multipliers of
				// every hero up to its index: start 10 with multipliers 2 and 3 gives 20, then 60.
				balanceCost *= Data.BalanceData[i].CostMultiplier;
				definition.InitialCost = balanceCost;
				
				m_heros[i] = new Hero(definition, state);
				// DeadCount is not saved, so it is rebuilt from the restored Alive flags.
				if(!m_heros[i].State.Alive)
				{
					DeadCount++;
				}
			}
			// Counts and damage are settled before the setup event, so listeners see final values.
			UpdateCount();
			damageStatChange();
			raiseHeroSetup();
		}

		private void UpdateCount()
		{
			UnlockedCount = Heros.Count(h => h.IsUnlocked);
		}

		/// <summary>
		/// Saved states are matched to definitions by index. Missing ones are appended, so
		/// State.Heros stays aligned with definition order. A new state gets an attribute-state
		/// array sized to the definition's attributes.
		/// </summary>
		private HeroState GetHeroState(int i, IHeroDefinition def)
		{
			HeroState state;
			if(i < State.Heros.Count)
			{
				state = State.Heros[i];
			}
			else
			{
				state = HeroState.Default;
				state.AttributeStates = new HeroAttributeState[def.Attributes.Length];
				State.Heros.Add(state);
			}
			return state;
		}

		internal override void Prestige()
		{
			for(int i = 0; i < m_heros.Length; i++)
			{
				Hero hero = m_heros[i];
				// Records each hero's level before the reset wipes it; locked heroes are recorded
				// as 0.
				Analytics.Instance.RecordHeroLevel(hero.Name, GameManager.Instance.PlayerManager.PrestigeCount, hero.IsUnlocked ? hero.Level : 0);
				hero.Prestige();
			}

			UpdateCount();
			// Prestige revives everyone, so both the dead count and the offline debt are cleared.
			DeadCount = 0;
			State.DeathDebt = 0;
			updateHeroDPS();
		}

		public void damageStatChange()
		{
			foreach(Hero heroObject in m_heros)
            {
                // Each hero recomputes its own damage first, so the sum that follows uses fresh
                // values.
                heroObject.updateDamage();
            }
			updateHeroDPS();
		}

		internal override void Update()
		{
			for(int i = 0; i < m_heros.Length; i++)
			{
                // Locked heroes do not advance. Elapsed time is scaled by State.Speed, which
                // starts at 1.
                if(m_heros[i] != null && m_heros[i].IsUnlocked)
                {
                    m_heros[i].update(Time.DeltaTime * State.Speed);
                    // An attack takes precedence over a revive in the same frame.
                    if(m_heros[i].ReadyToAttack)
                    {
                        HeroAttack(m_heros[i]);
                    }
                    else if(m_heros[i].ReviveReady)
                    {
                        reviveHero(m_heros[i]);
                    }
                }
			}
		}
 
		private void updateHeroDPS()
        {
			BigInteger dps = 0;
			for(int i = 0; i < m_heros.Length; i++)
			{
				// Dead or locked heroes add nothing to the total.
				if(m_heros[i].IsUnlocked && m_heros[i].State.Alive)
				{
	                dps += m_heros[i].DamagePerSecond;
				}
			}
			HeroDPS = dps;
			m_total_dps_changed.Fire();
			m_tap_bump_changed();
        }

		public int levelHero(IHeroDefinition definition, int level_count)
		{
			Hero hero = GetInternalHero(definition);
			if(hero.HasNextAttribute)
			{
				HeroAttribute nextAttribute = hero.NextAttribute;
				// Caps the gain so the hero stops at the level that needs the next attribute. At
				// level 8, with the attribute at 10 and a request of 5, only 2 levels are applied.
				// The caller gets back the count actually applied.
				level_count = ExtraMath.Min(hero.LevelRequiredForAttribute(nextAttribute) - hero.Level, level_count);
			}
			hero.increaseLevel(level_count);

			updateHeroDPS();
			return level_count;
		}

		public void unlockHero(IHeroDefinition definition)
		{
			Analytics.Instance.UnlockHero(definition.Name, GameManager.Instance.PlayerManager.PrestigeCount, GameManager.Instance.LevelManager.MaxLevel.LevelNumber, GameManager.Instance.PlayerManager.TapDamageAttribute.Level);
				
			GetInternalHero(definition).unlock();
			UpdateCount();
			updateHeroDPS();
			m_hero_unlocked.Fire();
		}

		public IHero GetHero(IHeroDefinition definition)
		{
			return GetInternalHero(definition);
		}

		internal Hero GetInternalHero(IHeroDefinition definition)
		{
			// Matches by Name and returns null when nothing matches. Callers that dereference the
			// result at once therefore need a definition that belongs to a loaded hero.
			return m_heros.FirstOrDefault(h => h.Definition.Name == definition.Name);
		}

		public void unlockAttribute(IHeroDefinition definition)
		{
			GetInternalHero(definition).unlockAttribute();
			updateHeroDPS();
		}

		private void HeroAttack(Hero hero)
		{
			// With no enemy the attack is spent as a miss and no attack event fires; otherwise the
			// event fires before hero.Attack.
			if(! EnemyManager.EnemyExists)
			{
				hero.MissAttack();
				return;
			}
			raiseHeroAttack(hero);
			hero.Attack();
		}

		public void killHero()
		{
			if(!Time.HasConnection)
			{
				// With no connection nobody dies; the death is stored as debt instead.
				State.DeathDebt = Math.Min(State.DeathDebt + 1, MAX_DEAD);
				return;
			}

			var heroesAlive = new List<int>();
            for(int i=0;i<m_heros.Length;i++)
            {
				if(m_heros[i].State.Alive && m_heros[i].IsUnlocked)
				{
					heroesAlive.Add(i);
				}
			}

			if(heroesAlive.Count == 0)
			{
				return;
			}

			// Next's upper bound is exclusive, so each living unlocked hero is equally likely.
			int victim = heroesAlive[GameManager.Random.Next(0, heroesAlive.Count)];
			Hero target = m_heros[victim];

			if(target != null)
			{
                target.die(CalculateDeathDuration());
			}
			else
			{
				return;
			}
			updateHeroDPS();
			DeadCount++;
		}

		private TimeSpan CalculateDeathDuration()
		{
            int levelBonus = ManagerPack.GetManager<LevelManager>().CurrentLevel.LevelNumber;
			// Duration is ReviveTimePerLevel times max(min(level, ReviveLevelMax) -
			// ReviveLevelStart, 1). Level 50 with max 40 and start 10 gives 30 units; level 5
			// gives 1.
			levelBonus = Math.Min(levelBonus, Data.ReviveLevelMax) - Data.ReviveLevelStart;
			levelBonus = Math.Max(levelBonus, 1);

            return new TimeSpan(Data.ReviveTimePerLevel.Ticks  * levelBonus);
		}

		public void reviveHero(IHeroDefinition definition)
		{
			reviveHero(GetInternalHero(definition));
		}

		private void reviveHero(Hero hero)
		{
			hero.revive();
			// Each revive undoes one DeadCount increment from killHero.
			DeadCount--;

			updateHeroDPS();
		}

		private void raiseHeroSetup()
        {
            if(m_hero_setup != null)
            {
                m_hero_setup.Fire(Heros);
            }
			HeroesSetUp = true;
        }

        private void raiseHeroAttack(IHero hero)
        {
            if(m_hero_attack != null)
            {
                m_hero_attack.Fire(hero);
            }
        }

        #region implemented abstract members of Manager

        internal override string Key {
            get {
                return "Heros";
            }
        }

        #endregion

	}
}
