/*
 * Checks the quest lifecycle against the manager's point pool and its daily resets, and also
 * covers statistic listeners and the alarm clock. Every quest made by Kill listens to the
 * ENEMIES_KILLED statistic and belongs to the shared daily group, so raising that statistic drives
 * quest state and group calls reach every test quest. Each test starts from Game.New. Reset tests
 * move server time with Time.SetServerTime and then call game.Update so the manager can see the
 * new time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oxford.Balance;
using Oxford.EventTracking;
using Oxford.GameMath;
using Oxford.Quests;
using Oxford.Statistics;
using Oxford.Timing;
using Xunit;

namespace Oxford.Tests
{
	public class QuestTests
	{
		/// <summary>
		/// Shared by every quest from Kill, so AbandonQuests and RemoveQuests on this group reach
		/// all of them.
		/// </summary>
		private static readonly QuestGroup daily = new QuestGroup { ID = "daily" };

		/// <summary>
		/// With the default amount of 5, a quest completes after five kills. In the first test, 4
		/// kills leave it ACCEPTED and the fifth completes it.
		/// </summary>
		private static QuestDefinition Kill(string key, int amount = 5)
		{
			return new QuestDefinition { SerializationKey = key, Group = daily, Trigger = new EventTrigger { Statistic = Statistic.ENEMIES_KILLED, Amount = amount } };
		}

		[Fact]
		public void QuestIsAcceptedCompletedTurnedInAndRemoved()
		{
			var game = Game.New();
			var quests = Game.Get<QuestManager>();
			var kill = Kill("kill");
			var other = Kill("other");
			var removed = new List<Quest>();
			quests.AddQuest(kill);
			quests.AddQuest(other);
			quests.OnQuestRemoved.Event += removed.Add;
			// Definitions are matched by SerializationKey, so a new object that reuses "kill" is
			// still rejected.
			Assert.Throws<Exception>(() => quests.AddQuest(Kill("kill")));

			quests.AcceptQuest(kill);
			quests.AcceptQuest(other);
			// The pool holds 3 points, and accepting two quests leaves 1.
			Assert.Equal(1, quests.State.QuestPointsRemaining);
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 4);
			Assert.Equal(QuestState.ACCEPTED, quests.Quests[0].Data.State);
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 1);
			Assert.Equal(QuestState.COMPLETE, quests.Quests[0].Data.State);

			quests.TurnInQuest(kill);
			quests.AbandonQuest(quests.Quests[1]);
			// Abandoning refunds its point but turning in does not: 1 + 1 = 2.
			Assert.Equal(2, quests.State.QuestPointsRemaining);
			// Both removals are checked only after one game second has run. Removals arrive in
			// list order, and only the turned-in quest counts as finished.
			game.Run(1);

			Assert.Equal((BigInteger)1, StatisticsManager.GetStatistic(Statistic.QUESTS_FINISHED));
			Assert.Equal(new[] { "kill", "other" }, removed.Select(q => q.Data.Definition.SerializationKey));
			Assert.Empty(quests.Quests);
		}

		[Fact]
		public void GroupsAreAbandonedOrRemovedTogether()
		{
			Game.New();
			var quests = Game.Get<QuestManager>();
			quests.AddQuest(Kill("a"));
			quests.AddQuest(Kill("b"));
			// A fresh definition with key "a" accepts the quest already added under that key.
			quests.AcceptQuest(Kill("a"));

			quests.AbandonQuests(daily);
			// Kills after abandoning do not complete abandoned quests, and abandoning refunded the
			// one spent point, giving 3.
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 5);
			Assert.Equal(3, quests.State.QuestPointsRemaining);
			Assert.All(quests.Quests, q => Assert.Equal(QuestState.ABANDONED, q.Data.State));
			quests.RemoveQuests(daily);
			Assert.Empty(quests.Quests);
		}

		[Fact]
		public void PoolLocksAtZeroPointsAndTheNextResetRefillsIt()
		{
			// At 19:30 the evening reset has already passed, so the next one is 06:00 the
			// following day.
			var game = Game.New(now: new DateTime(2026, 3, 2, 19, 30, 0));
			var quests = Game.Get<QuestManager>();
			var resets = new List<int>();
			quests.OnQuestPointReset.Event += resets.Add;
			// The first run fires a reset that reports 0 points spent.
			game.Run(1);
			foreach(var key in new[] { "a", "b", "c", "d" })
			{
				quests.AddQuest(Kill(key));
			}
			foreach(var key in new[] { "a", "b", "c" })
			{
				quests.AcceptQuest(Kill(key));
			}
			Assert.Throws<Exception>(() => quests.AcceptQuest(Kill("d")));
			// Once the pool is empty, the quest that could not be accepted shows as LOCKED.
			Assert.Equal(QuestState.LOCKED, quests.Quests[3].Data.State);

			Time.SetServerTime(new DateTime(2026, 3, 3, 6, 0, 0), 0);
			game.Update(0, 0);
			// At exactly 06:00:00 the reset has not yet happened; it fires only once that time has
			// passed.
			Assert.Equal(QuestState.LOCKED, quests.Quests[3].Data.State);
			Time.SetServerTime(new DateTime(2026, 3, 3, 6, 0, 1), 0);
			game.Update(0, 0);

			// Each reset reports the points spent before it: 0 at startup, then 3 for the three
			// accepted quests.
			Assert.Equal(new[] { 0, 3 }, resets);
			Assert.Equal(3, quests.State.QuestPointsRemaining);
			// The refilled pool moves the locked quest back to PENDING_ACCEPTANCE.
			Assert.Equal(QuestState.PENDING_ACCEPTANCE, quests.Quests[3].Data.State);
		}

		[Fact]
		public void ResetsFollowTheDailyTimes()
		{
			var game = Game.New(now: new DateTime(2026, 3, 2, 7, 0, 0));
			var quests = Game.Get<QuestManager>();
			game.Run(1);
			var resets = 0;
			// Subscribed after the first run, so the startup reset is not counted. From 07:00, the
			// next reset falls between 17:59:59 and 18:00:01.
			quests.OnQuestPointReset.Event += spent => resets++;

			Time.SetServerTime(new DateTime(2026, 3, 2, 17, 59, 59), 0);
			game.Update(0, 0);
			Assert.Equal(0, resets);
			Time.SetServerTime(new DateTime(2026, 3, 2, 18, 0, 1), 0);
			game.Update(0, 0);
			Assert.Equal(1, resets);
		}

		[Fact]
		public void MaximumPointsChangeIsAnnounced()
		{
			Game.New();
			var announced = new List<int>();
			Game.Get<QuestManager>().OnQuestPointChange.Event += announced.Add;

			Registry.SetValue("quests.max-points", 5);

			// Changing the registry value produces a single announcement, and that announcement
			// carries 3.
			Assert.Equal(new[] { 3 }, announced);
		}

		[Fact]
		public void StatisticListenersHearEachChangeUntilRemoved()
		{
			Game.New();
			var heard = 0;
			Action listener = () => heard++;

			StatisticsManager.RegisterListener(Statistic.QUESTS_FINISHED, listener);
			StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 2);
			StatisticsManager.RemoveListener(Statistic.QUESTS_FINISHED, listener);
			StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 3);

			// The listener is counted only while registered, so the later addition of 3 is missed
			// even though it still reaches the total of 5.
			Assert.Equal(2, heard);
			Assert.Equal((BigInteger)5, StatisticsManager.GetStatistic(Statistic.QUESTS_FINISHED));
		}

		[Fact]
		public void AlarmsFireOnceAfterTheirTime()
		{
			var game = Game.New();
			var fired = new List<string>();
			// One alarm is set by a span of 5 seconds and one by an absolute time 3 seconds ahead.
			AlarmClock.SetAlarm(TimeSpan.FromSeconds(5), () => fired.Add("span"));
			AlarmClock.SetAlarm(Game.Now.AddSeconds(3), () => fired.Add("time"));

			game.Run(3);
			// At exactly 3 seconds the timed alarm has not fired. It fires during the fourth
			// second, and the span alarm fires by the ninth; each fires once.
			Assert.Empty(fired);
			game.Run(1);
			Assert.Equal(new[] { "time" }, fired);
			game.Run(5);
			Assert.Equal(new[] { "time", "span" }, fired);
		}
	}
}
