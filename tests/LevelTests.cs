/*
 * Drives the game harness through level play and checks gold, kill counts, the current enemy and
 * level state afterwards. Each test builds a fresh Game and advances it by running whole seconds.
 * Results are read from shared singletons such as Bank.Instance, StatisticsManager and
 * EnemyManager.Instance, and the assertions expect these to start from zero after Game.New.
 */
using System;
using System.Collections.Generic;
using Oxford.Enemies;
using Oxford.Enemies.Bosses;
using Oxford.GameMath;
using Oxford.Heros;
using Oxford.Levels;
using Oxford.Levels.Dungeons;
using Oxford.Managers;
using Oxford.Statistics;
using Xunit;

namespace Oxford.Tests
{
	public class LevelTests
	{
		[Fact]
		public void HeroesKillEnemiesForGoldAndBossesEndTheLevel()
		{
			var game = Game.New();
			Game.UnlockKnight();
			var changes = new List<Level>();
			// The level-changed event is static, so the handler is detached again at the end of
			// the test.
			LevelManager.m_level_changed.Event += changes.Add;

			game.Run(1);
			Assert.Equal((BigInteger)1, Bank.Instance.Gold);
			Assert.Equal((BigInteger)1, StatisticsManager.GetStatistic(Statistic.ENEMIES_KILLED));
			// The first standard enemy has 33 health and the knight deals 50 damage a second, so
			// one second kills it, pays 1 gold and moves the level to stage 2.
			Assert.Equal(2, game.LevelManager.CurrentLevel.CurrentStage);

			game.Run(9);
			Assert.IsType<Boss>(EnemyManager.Instance.CurrentEnemy);
			// Ten seconds in, the boss has appeared with ten times a standard enemy's health (330)
			// and has taken one second of damage.
			Assert.Equal((BigInteger)330 - 50, EnemyManager.Instance.CurrentEnemy.Health);

			game.Run(6);
			// Six more seconds bring the boss's damage to 350, which is past its 330 health, so it
			// dies; the 9 gold from standard kills plus 10 for the boss gives 19.
			Assert.Equal((BigInteger)9 + 10, Bank.Instance.Gold);
			Assert.Equal(2, game.LevelManager.MaxLevel.LevelNumber);
			// Exactly one level change is reported, and it carries the level the manager is now
			// on.
			Assert.Same(game.LevelManager.CurrentLevel, Assert.Single(changes));
			LevelManager.m_level_changed.Event -= changes.Add;
		}

		[Fact]
		public void PausedTimeBringsNoEnemyAndAttacksMiss()
		{
			var game = Game.New();
			Game.Get<HeroManager>().unlockHero(Game.Data.Definitions[0]);
			// Cleared right after the run and before any assertion can throw, so the static flag
			// does not leak into later tests.
			EnemyManager.PauseTime = true;

			game.Run(3);
			EnemyManager.PauseTime = false;

			Assert.False(EnemyManager.EnemyExists);
			Assert.Equal((BigInteger)0, StatisticsManager.GetStatistic(Statistic.ENEMIES_KILLED));
			// While time is paused, the hero's attack timer never advances from zero.
			Assert.Equal(0f, Game.Get<HeroManager>().Heros[0].State.Time);
		}

		[Fact]
		public void HealthAndGoldFollowTheRegistry()
		{
			Game.New();
			// Expected level-150 health is rebuilt from the growth factors, and gold is that
			// health times 0.02 + 0.00045 × level. Level 1 gives 33 health and 1 gold.
			var health = 10 + 15 * Math.Pow(1.55, 140) * Math.Pow(1.15, 10);

			Assert.Equal((BigInteger)33, new StandardLevel(1).EnemyHealth);
			Assert.Equal((BigInteger)1, new StandardLevel(1).GoldValue);
			Assert.Equal(new BigInteger(health), new StandardLevel(150).EnemyHealth);
			Assert.Equal(new BigInteger(new BigInteger(health).Value * (0.02 + 0.00045 * 150)), new StandardLevel(150).GoldValue);
		}

		[Fact]
		public void DungeonRunsItsPatternThenReturnsToTheMainLevel()
		{
			var game = Game.New();
			game.LevelManager.StartDungeon(1);
			var enemies = new List<Enemy>();
			var healths = new List<BigInteger>();

			for(int stage = 0; stage < 6; stage++)
			{
				// Each pass runs one second so the stage's enemy spawns, records it, and then
				// kills it outright with damage equal to its full health.
				game.Run(1);
				var enemy = EnemyManager.Instance.CurrentEnemy;
				enemies.Add(enemy);
				healths.Add(enemy.Health);
				EnemyManager.Instance.DamageEnemy(enemy.Health);
			}

			var types = enemies.ConvertAll(e => e is Boss ? ((Boss)e).IsMiniBoss ? EnemyType.MINI_BOSS : EnemyType.BOSS : EnemyType.STANDARD);
			Assert.Equal(new Dungeon(1).getStagePattern(), types);
			// The dungeon's healths are multiples of level 1's 33 health, by 4, 10, 6, 20, 8 and
			// 30 across the six stages.
			Assert.Equal(new BigInteger[] { 33 * 4, 33 * 10, 33 * 6, 33 * 20, 33 * 8, 33 * 30 }, healths);
			// Five enemies pay 1 gold each and the last pays 25. When the dungeon ends, play
			// returns to the highest standard level.
			Assert.Equal((BigInteger)(1 + 1 + 1 + 1 + 1 + 25), Bank.Instance.Gold);
			Assert.Same(game.LevelManager.MaxLevel, game.LevelManager.CurrentLevel);
			Assert.Equal(LevelType.STANDARD, game.LevelManager.CurrentLevel.LevelType);
		}
	}
}
