using System;
using System.Collections.Generic;
using Oxford.GameMath;
using Oxford.Statistics;

namespace Oxford.EventTracking
{
	/// <summary>
	/// A goal: a statistic that must grow by Amount times Difficulty.
	/// </summary>
	public class EventTrigger
	{
		public EventTrigger()
		{
			Difficulty = 1f;
		}

		public Statistic Statistic { get; set; }
		public int Amount { get; set; }
		public float Difficulty { get; set; }
	}

	/// <summary>
	/// Watches triggers by key through StatisticsManager's listeners.
	/// </summary>
	public static class EventTracker
	{
		private static readonly Dictionary<string, Action> clearers = new Dictionary<string, Action>();

		/// <summary>
		/// Counts from the statistic as it is now.
		/// </summary>
		public static void Subscribe(string key, EventTrigger trigger, Action onProgress, Action onComplete)
		{
			Subscribe(key, trigger, StatisticsManager.GetStatistic(trigger.Statistic), onProgress, onComplete);
		}

		/// <summary>
		/// onProgress runs on every change; once the statistic has grown by the trigger's goal
		/// since start, the key is cleared and onComplete runs.
		/// </summary>
		public static void Subscribe(string key, EventTrigger trigger, BigInteger start, Action onProgress, Action onComplete)
		{
			ClearTrigger(key);
			var goal = start + new BigInteger(trigger.Amount * trigger.Difficulty);
			Action listener = () =>
			{
				onProgress();
				if(StatisticsManager.GetStatistic(trigger.Statistic) >= goal)
				{
					ClearTrigger(key);
					onComplete();
				}
			};
			clearers[key] = () => StatisticsManager.RemoveListener(trigger.Statistic, listener);
			StatisticsManager.RegisterListener(trigger.Statistic, listener);
		}

		public static void ClearTrigger(string key)
		{
			Action clear;
			if(clearers.TryGetValue(key, out clear))
			{
				clearers.Remove(key);
				clear();
			}
		}
	}
}
