/*
 * Runs whole games through the Game helper and checks several managers working together over
 * simulated seconds, across a save and offline reload, and across a prestige.
 */
using System;
using System.IO;
using System.Linq;
using NordeVex.Encryption;
using Oxford.EventTracking;
using Oxford.GameMath;
using Oxford.Heros;
using Oxford.Items;
using Oxford.Managers;
using Oxford.Quests;
using Oxford.Rewards;
using Oxford.Rewards.Types;
using Oxford.Statistics;
using Oxford.Timing;
using Oxford.Tutorials;
using Xunit;

namespace Oxford.Tests
{
	public class GameTests
	{
		private static readonly QuestDefinition killFive = Kill(5);

		/// <summary>
		/// Each call builds a new definition keyed "kill-" plus the amount, completing after that
		/// many ENEMIES_KILLED.
		/// </summary>
		private static QuestDefinition Kill(int amount)
		{
			return new QuestDefinition
			{
				SerializationKey = "kill-" + amount, Group = new QuestGroup { ID = "daily" },
				Trigger = new EventTrigger { Statistic = Statistic.ENEMIES_KILLED, Amount = amount }
			};
		}

		[Fact]
		public void UpdateMovesTimeHeroesAndEnemies()
		{
			var game = Game.New();
			Game.UnlockKnight();

			game.Run(30);

			Assert.Equal(Game.Now.AddSeconds(30), Time.ServerNow);
			Assert.True(StatisticsManager.GetStatistic(Statistic.ENEMIES_KILLED) > 10);
			Assert.True(Bank.Instance.Gold > 0);
			// Level 2 only comes from nextStage after level 1's last stage, so the knight cleared
			// all of level 1 within 30 seconds.
			Assert.Equal(2, game.LevelManager.CurrentLevel.LevelNumber);
		}

		[Fact]
		public void SaveAndReloadCarriesOnEveryManager()
		{
			var game = Game.New();
			var weapons = Game.Data.Items.Keys.Single();
			Game.UnlockKnight();
			Bank.Instance.addPremium((ProtectedInt)12);
			var items = Game.Get<ItemManager>();
			items.Purchase(items.GetCategory(weapons)[1]);
			items.EquipItem(items.GetCategory(weapons)[1]);
			Game.Get<QuestManager>().AddQuest(killFive);
			Game.Get<QuestManager>().AcceptQuest(killFive);
			Game.Get<QuestManager>().AddQuest(Kill(50));
			Game.Get<QuestManager>().AcceptQuest(Kill(50));
			var reward = RewardManager.RegisterReward(new RewardDefinition(Game.Data.Types[0], d => new GoldReward(d, 100, null)), new RewardData(2f));
			game.Run(20);
			var level = game.LevelManager.CurrentLevel;
			var gold = Bank.Instance.Gold;
			var kills = StatisticsManager.GetStatistic(Statistic.ENEMIES_KILLED);
			var savedAt = Time.ServerNow;

			// Offline, Time.Init takes the clock cached in the save, so server time resumes where
			// it was saved.
			game = Game.New(game.Save(), online: false);

			Assert.Equal(savedAt, Time.ServerNow);
			Assert.Equal(5, Game.Get<HeroManager>().GetHero(Game.Data.Definitions[0]).State.Level);
			Assert.Equal("golden-sword", Game.Get<ItemManager>().GetEquippedItems().Single().Value.Definition.GUID);
			Assert.Equal(gold, Bank.Instance.Gold);
			// 12 premium less the golden sword's 10 gives 2.
			Assert.Equal(2, Bank.Instance.Premium);
			Assert.Equal(level.LevelNumber, game.LevelManager.CurrentLevel.LevelNumber);
			Assert.Equal(level.CurrentStage, game.LevelManager.CurrentLevel.CurrentStage);
			// Holds only because LevelManager.Start re-links the two loaded level objects.
			Assert.Same(game.LevelManager.MaxLevel, game.LevelManager.CurrentLevel);
			// Twenty seconds of kills complete kill-5 but, as checked below, not kill-50.
			Assert.Equal(QuestState.COMPLETE, Game.Get<QuestManager>().Quests[0].Data.State);
			Assert.Equal("200", RewardManager.GetReward(reward).Value);
			// The loaded reward's definition type is the very object in the reloaded game's host
			// data.
			Assert.Same(Game.Data.Types[0], RewardManager.GetReward(reward).Data.Definition.Type);
			Assert.Equal(TutorialState.Progressing, Game.Get<TutorialTracker>().GetTutorial(Game.Data.Tutorials[0]).State);
			Assert.True(Game.Get<IdleGold>().State.Saved);

			BigInteger heard = 0;
			StatisticsManager.RegisterListener(Statistic.ENEMIES_KILLED, value => heard = value);
			// Registering reports the current count at once, here the kills made before saving.
			Assert.Equal(kills, heard);
			// 49 leaves kill-50, accepted before any kill, one short, and the next kill completes
			// it, so the reloaded quest subscribed again from its saved start.
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 49 - kills);
			Assert.Equal((BigInteger)49, heard);
			Assert.Equal(QuestState.ACCEPTED, Game.Get<QuestManager>().Quests[1].Data.State);
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 1);
			Assert.Equal(QuestState.COMPLETE, Game.Get<QuestManager>().Quests[1].Data.State);
		}

		[Fact]
		public void PrestigeStartsOverButKeepsPremium()
		{
			var game = Game.New();
			var knight = Game.Data.Definitions[0];
			Game.UnlockKnight();
			Bank.Instance.addPremium((ProtectedInt)5);
			var quests = Game.Get<QuestManager>();
			quests.AddQuest(killFive);
			quests.AcceptQuest(killFive);
			game.Run(30);
			// Set by hand so the reset on prestige can be seen.
			Game.Get<IdleGold>().State.Stash = 100;

			var console = new StringWriter();
			var standardOut = Console.Out;
			// Console.Out is process-wide, so it is swapped only around Prestige and restored in
			// finally even if Prestige throws.
			Console.SetOut(console);
			try
			{
				game.Prestige();
			}
			finally
			{
				Console.SetOut(standardOut);
			}

			Assert.Contains("RecordHeroLevel(Knight, 0, 5)", console.ToString());
			Assert.False(Game.Get<HeroManager>().GetHero(knight).IsUnlocked);
			Assert.Equal(0, Game.Get<HeroManager>().GetHero(knight).State.Level);
			Assert.Equal((BigInteger)0, HeroManager.HeroDPS);
			Assert.Empty(quests.Quests);
			// Prestige drops every quest and leaves quest points at 3.
			Assert.Equal(3, quests.State.QuestPointsRemaining);
			Assert.Equal((BigInteger)0, Game.Get<IdleGold>().State.Stash);
			Assert.Equal((BigInteger)0, Bank.Instance.Gold);
			Assert.Equal(5, Bank.Instance.Premium);
			Assert.Equal(1, game.LevelManager.CurrentLevel.LevelNumber);
			Assert.Equal(1, game.LevelManager.CurrentLevel.CurrentStage);
			Assert.Equal(1, game.PlayerManager.PrestigeCount);
		}
	}
}
