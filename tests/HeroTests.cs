/*
 * Checks HeroManager through short scripted games: unlocking and levelling with their events and
 * DPS, and death and revival over run frames. It also covers levelling capped at attribute steps,
 * deaths while offline, and death times that grow with the level.
 */
using System;
using Oxford.GameMath;
using Oxford.Heros;
using Oxford.Levels;
using Oxford.Timing;
using Xunit;

namespace Oxford.Tests
{
	public class HeroTests
	{
		[Fact]
		public void HeroesAreSetUpUnlockedLevelledAndKilled()
		{
			Game.New();
			var heroes = Game.Get<HeroManager>();
			var knight = Game.Data.Definitions[0];
			Assert.Equal(new[] { 100, 101, 102 }, Array.ConvertAll(Game.Data.Definitions, d => d.BalanceID));
			// Costs grow fivefold from one hero to the next.
			Assert.Equal(new BigInteger[] { 50, 250, 1250 }, Array.ConvertAll(Game.Data.Definitions, d => d.InitialCost));

			int unlocked = 0, dpsChanges = 0;
			HeroManager.m_hero_unlocked.Event += () => unlocked++;
			HeroManager.m_total_dps_changed.Event += () => dpsChanges++;
			heroes.unlockHero(knight);
			heroes.levelHero(knight, 9);
			Assert.Equal(1, unlocked);
			// One DPS event for the unlock and one for the single levelHero call of nine levels.
			Assert.Equal(2, dpsChanges);
			heroes.unlockHero(knight);
			// Unlocking an unlocked hero adds nothing.
			Assert.Equal(1, heroes.UnlockedCount);
			// Level 1 plus 9 is 10, at 10 DPS a level; UnlockKnight's level 5 gives 50 the same
			// way.
			Assert.Equal((BigInteger)100, HeroManager.HeroDPS);

			heroes.unlockAttribute(knight);
			Assert.Equal((BigInteger)150, HeroManager.HeroDPS);
			Assert.Equal((BigInteger)7, heroes.CalculateTapDamageBump());

			heroes.killHero();
			Assert.False(heroes.GetHero(knight).State.Alive);
			Assert.Equal(1, heroes.DeadCount);
			// A dead hero counts towards neither DPS nor the tap bump.
			Assert.Equal((BigInteger)0, HeroManager.HeroDPS);
			Assert.Equal((BigInteger)0, heroes.CalculateTapDamageBump());
		}

		[Fact]
		public void DeadHeroRevivesOnceItsTimeIsUp()
		{
			var game = Game.New();
			var heroes = Game.Get<HeroManager>();
			heroes.unlockHero(Game.Data.Definitions[0]);
			heroes.killHero();

			game.Run(59);
			Assert.False(heroes.Heros[0].State.Alive);
			// Death at level 1 lasts exactly 60 one-second frames.
			game.Run(1);
			Assert.True(heroes.Heros[0].State.Alive);
			Assert.Equal(0, heroes.DeadCount);
		}

		[Fact]
		public void LevellingStopsAtTheNextAttributeUntilItIsUnlocked()
		{
			Game.New();
			var heroes = Game.Get<HeroManager>();
			var knight = Game.Data.Definitions[0];
			heroes.unlockHero(knight);
			heroes.levelHero(knight, 7);

			// From level 8 only 2 levels are gained, up to 10; after the next attribute 15 more
			// reach 25, and after the one after that all 25 reach 50.
			Assert.Equal(2, heroes.levelHero(knight, 25));
			Assert.Equal(0, heroes.levelHero(knight, 25));
			heroes.unlockAttribute(knight);
			Assert.Equal(15, heroes.levelHero(knight, 25));
			heroes.unlockAttribute(knight);
			Assert.Equal(25, heroes.levelHero(knight, 25));
		}

		[Fact]
		public void OfflineDeathsOnlyAddToACappedDebt()
		{
			Game.New();
			var heroes = Game.Get<HeroManager>();
			heroes.unlockHero(Game.Data.Definitions[0]);
			Time.NoConnection();

			for(int i = 0; i < 5; i++)
			{
				heroes.killHero();
			}

			// Offline, each kill adds to the debt instead of killing, and five kills reach the
			// cap.
			Assert.Equal(HeroManager.MAX_DEAD, heroes.DeathDebt);
			Assert.True(heroes.Heros[0].State.Alive);
		}

		[Fact]
		public void DeathLastsLongerOnHigherLevelsWithinItsClamp()
		{
			var game = Game.New();
			var heroes = Game.Get<HeroManager>();
			heroes.unlockHero(Game.Data.Definitions[0]);
			heroes.unlockHero(Game.Data.Definitions[1]);

			heroes.killHero();
			// Setting the state directly changes the level without firing m_level_changed.
			game.LevelManager.State.CurrentLevel = new StandardLevel(40);
			heroes.killHero();

			var durations = Array.ConvertAll(heroes.Heros, h => h.State.RespawnTime - h.State.DeathTime);
			Array.Sort(durations);
			// Two killed heroes give a minute at level 1 and twenty at level 40; the remaining
			// hero's equal times give zero.
			Assert.Equal(new[] { TimeSpan.Zero, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(20) }, durations);
		}
	}
}
