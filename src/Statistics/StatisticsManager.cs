/*
 * Static access to the singleton's statistics, kept in a dictionary keyed by the enum's name.
 * GetEntry creates an entry at 0 the first time a statistic is touched, so reads, additions and
 * listener registration never fail on a missing key. AddToStatistic adds to the total and fires
 * the entry's event. Each RegisterListener form calls the action once right away, so a new
 * listener starts with the current value. Only the parameterless form can be removed again.
 */
using Oxford.GameMath;
using Oxford.Management;
using Oxford.Util.LitJson;
using System;
using System.Collections.Generic;

namespace Oxford.Statistics
{
	public class StatisticsManagerState : ManagerState
	{
		[SerializeField] internal Dictionary<string, StatisticEntry> Statistics { get; private set; }
		
		internal override void InitialSetup()
		{
			Statistics = new Dictionary<string, StatisticEntry>();
		}
	}

	public class StatisticsManager : ManagerSingleton<StatisticsManagerState, StatisticsManager>
	{
		public static void AddToStatistic(Statistic statistic, BigInteger addend)
		{
			var entry = GetEntry(statistic);
			entry.Value += addend;
			entry.Fire();
		}

		public static void RegisterListener(Statistic statistic, Action<BigInteger> action)
		{
			GetEntry(statistic).OnChange.Event += action;
			action(GetStatistic(statistic));
		}

		public static void RegisterListener(Statistic statistic, Action action)
		{
			GetEntry(statistic).OnChange.StrippedEvent += action;
			action();
		}

		public static void RemoveListener(Statistic statistic, Action action)
		{
			GetEntry(statistic).OnChange.StrippedEvent -= action;
		}

		// Getter
		public static BigInteger GetStatistic(Statistic statistic) 
		{
			return GetEntry(statistic).Value;
		}
		
		// The method to get the field value.
		private static StatisticEntry GetEntry(Statistic statistic) 
		{
			StatisticEntry entry;
			// Keys are the enum names as strings, so renaming an enum member separates it from
			// totals stored under the old name.
			var dict = Instance.State.Statistics;
			if(dict.TryGetValue(statistic.ToString(), out entry))
				return entry;

			entry = new StatisticEntry();
			dict.Add(statistic.ToString(), entry);
			return entry;
		}

		#region Manager

		internal override string Key { get { return "Statistics"; } }

		#endregion
	}
}
