/*
 * Checks server-time interpolation, connection and day-rollover events, TimeTools, and idle gold
 * earned while disconnected. StartWithKnight builds a game with only the knight unlocked and
 * returns its IdleGold. GoldAfter gives the knight's expected earnings for a given time on level
 * 1.
 */
using System;
using System.Collections.Generic;
using Oxford.GameMath;
using Oxford.Heros;
using Oxford.Levels;
using Oxford.Timing;
using Xunit;

namespace Oxford.Tests
{
	public class TimeTests
	{
		private static IdleGold StartWithKnight(string save = null, DateTime? now = null)
		{
			Game.New(save, now: now);
			Game.UnlockKnight();
			return Game.Get<IdleGold>();
		}

		/// <summary>
		/// Level 1 pays 1 gold for 33 health, and the knight does 50 damage a second.
		/// </summary>
		private static BigInteger GoldAfter(double seconds)
		{
			// One hour gives 3600 × 50 / 33, about 5454.5, before conversion.
			return new BigInteger(1 * (50.0 / 33) * seconds);
		}

		[Fact]
		public void ServerTimeConnectsOnceLosesOnceAndRollsOver()
		{
			var game = Game.New(online: false);
			var events = new List<string>();
			var first = 0;
			Time.ServerConnected.Event += () => events.Add("connected");
			Time.ServerConnectionLost.Event += () => events.Add("lost");
			Time.DayRollover.Event += day => events.Add(day.ToString());
			Time.OnFirstConnected += () => first++;
			var cached = Time.ServerNow;

			// While offline, the interpolated clock advances by the first Update argument (2
			// seconds). Once connected, it advances by the second argument (30 seconds).
			game.Update(2, 100);
			Assert.Equal(cached.AddSeconds(2), Time.ServerNow);
			Time.SetServerTime(Game.Now, 0);
			Time.SetServerTime(Game.Now.AddHours(1), 0);
			// The first server time fires that day's name and then "connected". An hour later
			// nothing fires; a day later the next day's name fires.
			Time.SetServerTime(Game.Now.AddDays(1), 0);
			game.Update(1, 30);
			Assert.Equal(Game.Now.AddDays(1).AddSeconds(30), Time.ServerNow);
			Time.NoConnection();
			// A repeated NoConnection does not report a second loss. The last interpolated time is
			// stored as the current server time.
			Time.NoConnection();
			Assert.Equal(Time.ServerNow, Time.Instance.State.last_interpolated);
			Time.SetServerTime(Game.Now.AddDays(1).AddMinutes(5), 0);

			Assert.Equal(new[] { "Monday", "connected", "Tuesday", "lost", "connected" }, events);
			// OnFirstConnected fires once, even after the connection is lost and then restored.
			Assert.Equal(1, first);
		}

		[Fact]
		public void NextTimeOfDayIsTodayOrTomorrow()
		{
			var nine = TimeSpan.FromHours(9);

			// At 14:00 the next 9:00 is tomorrow; at 8:00 it is today; at exactly 9:00 the same
			// instant is returned.
			Assert.Equal(new DateTime(2026, 3, 3, 9, 0, 0), TimeTools.NextTimeOfDay(nine, new DateTime(2026, 3, 2, 14, 0, 0)));
			Assert.Equal(new DateTime(2026, 3, 2, 9, 0, 0), TimeTools.NextTimeOfDay(nine, new DateTime(2026, 3, 2, 8, 0, 0)));
			Assert.Equal(new DateTime(2026, 3, 2, 9, 0, 0), TimeTools.NextTimeOfDay(nine, new DateTime(2026, 3, 2, 9, 0, 0)));
		}

		[Fact]
		public void IdleGoldPaysForTimeWithoutConnection()
		{
			var idle = StartWithKnight();
			BigInteger loaded = 0;
			IdleGold.OnIdleGoldLoaded.Event += stash => loaded = stash;

			Time.NoConnection();
			// Reconnecting an hour after the loss pays that hour into the stash and fires the
			// loaded event with the same amount.
			Time.SetServerTime(Game.Now.AddHours(1), 0);

			Assert.Equal(GoldAfter(3600), idle.State.Stash);
			Assert.Equal(GoldAfter(3600), loaded);
			idle.ConsumeIdleGold();
			Assert.Equal((BigInteger)0, idle.State.Stash);
		}

		[Fact]
		public void IdleGoldIsPaidAtOnceAfterARestart()
		{
			StartWithKnight();
			var save = Managers.GameManager.Instance.Save();
			// Restarting from a save two hours later stashes the two hours straight away.
			Assert.Equal(GoldAfter(7200), StartWithKnight(save, Game.Now.AddHours(2)).State.Stash);
		}

		[Fact]
		public void ShortAbsencesPayNothingAndLongOnesAreCapped()
		{
			var idle = StartWithKnight();
			var loads = 0;
			IdleGold.OnIdleGoldLoaded.Event += stash => loads++;

			Time.NoConnection();
			// A 29-second gap pays nothing and fires no event. A 10-hour gap is capped at 8 hours.
			Time.SetServerTime(Game.Now.AddSeconds(29), 0);
			Assert.Equal((BigInteger)0, idle.State.Stash);
			Assert.Equal(0, loads);

			Time.NoConnection();
			Time.SetServerTime(Game.Now.AddHours(10), 0);
			Assert.Equal(GoldAfter(8 * 3600), idle.State.Stash);
		}

		[Fact]
		public void SmallAndLargeRatesBothPayRateTimesTime()
		{
			var idle = StartWithKnight();
			// At the knight's small rate, gold is rate × time: 100 seconds gives 100 × 50 / 33.
			Assert.Equal(GoldAfter(100), idle.CalculateGoldAfterTime(100, true));

			Game.Get<Managers.LevelManager>().State.CurrentLevel = new StandardLevel(30);
			var mage = Game.Data.Definitions[2];
			Game.Get<HeroManager>().unlockHero(mage);
			Game.Get<HeroManager>().levelHero(mage, 9);
			Game.Get<HeroManager>().unlockAttribute(mage);
			var level = Game.Get<Managers.LevelManager>().CurrentLevel;
			// The expected rate is the level's gold value times 3050 over its enemy health. It
			// must exceed 50, and the per-second rate is floored before multiplying by 100
			// seconds.
			var rate = level.GoldValue.Value * (3050 / level.EnemyHealth.Value);

			Assert.True(rate > 50);
			Assert.Equal(new BigInteger(Math.Floor(rate) * 100), idle.CalculateGoldAfterTime(100, true));
		}
	}
}
