/*
 * Checks how TutorialTracker orders tutorials and holds EnemyManager.PauseTime. A blocking
 * tutorial that triggers while another is progressing waits as Pending. Completing one starts its
 * chain and the next waiting tutorial, and the pause lifts only when no blocking tutorial remains
 * progressing. OnKill builds a tutorial that starts on the first enemy kill.
 */
using Example;
using Oxford.EventTracking;
using Oxford.Managers;
using Oxford.Statistics;
using Oxford.Tutorials;
using Xunit;

namespace Oxford.Tests
{
	public class TutorialTests
	{
		private static TutorialDefinition OnKill(string key, bool blocking)
		{
			return new TutorialDefinition { Key = key, BlockingTutorial = blocking, StartTrigger = new EventTrigger { Statistic = Statistic.ENEMIES_KILLED, Amount = 1 } };
		}

		[Fact]
		public void BlockingTutorialsQueueAndPauseEnemies()
		{
			var first = OnKill("first", true);
			var second = OnKill("second", true);
			var chained = OnKill("chained", false);
			// Starts as soon as the game is built, with no trigger needed.
			var immediate = new TutorialDefinition { Key = "immediate", StartImmediately = true, BlockingTutorial = true };
			first.ChainTutorial = chained;
			second.ChainTutorial = chained;
			var data = HostData.Make();
			data.Tutorials = new ITutorialDefinition[] { first, second, chained, immediate };
			Game.New(data: data);
			var tracker = Game.Get<TutorialTracker>();

			Assert.Equal(TutorialState.Progressing, tracker.GetTutorial(immediate).State);
			Assert.True(EnemyManager.PauseTime);
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 1);
			// The kill triggers "first", but it waits as Pending behind the blocking immediate
			// tutorial.
			Assert.Equal(TutorialState.Pending, tracker.GetTutorial(first).State);

			tracker.Complete(tracker.GetTutorial(immediate));
			Assert.Equal(TutorialState.Progressing, tracker.GetTutorial(first).State);
			// Only one blocking tutorial progresses at a time, so "second" keeps waiting.
			Assert.Equal(TutorialState.Pending, tracker.GetTutorial(second).State);
			Assert.True(EnemyManager.PauseTime);

			tracker.Complete(tracker.GetTutorial(first));
			// Completing "first" starts its chained non-blocking tutorial and the next waiting
			// blocking one.
			Assert.Equal(TutorialState.Progressing, tracker.GetTutorial(chained).State);
			Assert.Equal(TutorialState.Progressing, tracker.GetTutorial(second).State);
			Assert.True(EnemyManager.PauseTime);

			tracker.Complete(tracker.GetTutorial(second));
			Assert.Equal(TutorialState.Complete, tracker.GetTutorial(second).State);
			Assert.Equal(TutorialState.Progressing, tracker.GetTutorial(chained).State);
			// With no blocking tutorial left progressing, enemies are unpaused, while the shared
			// chained tutorial keeps progressing.
			Assert.False(EnemyManager.PauseTime);
		}

		[Fact]
		public void SavedTutorialListensAgainAfterReload()
		{
			var game = Game.New();

			// After a save and reload one second later, the default data's first tutorial still
			// starts on a kill.
			Game.New(game.Save(), now: Game.Now.AddSeconds(1));
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 1);

			Assert.Equal(TutorialState.Progressing, Game.Get<TutorialTracker>().GetTutorial(Game.Data.Tutorials[0]).State);
		}
	}
}
