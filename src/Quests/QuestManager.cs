/*
 * Keeps the player's quests and a daily pool of quest points that limits how many quests can be
 * accepted. Start rebuilds one Quest per persisted QuestData, creates the events, reads the
 * maximum from the registry, fills the pool on first run and works out the next reset. It must run
 * before anything else, because it creates the list and the events. Update refills the pool once
 * server time passes that reset, then updates each quest. Accepting spends one point and
 * abandoning refunds one. Each change re-checks the quests: locked ones become available while
 * points remain, and pending ones are locked at zero.
 */
using System;
using Oxford.Managers;
using Oxford.Management;
using Oxford.Util;
using Oxford.Statistics;
using System.Collections.Generic;
using System.Linq;
using Oxford.Util.LitJson;

using Oxford.Timing;
using Oxford.Balance;

namespace Oxford.Quests
{
	public class QuestManagerState : ManagerState
	{
		public Dictionary<string, QuestData> QuestData { get; private set; }

		public int QuestPointsRemaining { get; set; }
		public DateTime PreviousReset { get; set; }

		internal override void InitialSetup()
		{
			QuestData = new Dictionary<string, QuestData>();

			// -1 marks a pool that has never been filled; Start replaces it with the maximum.
			QuestPointsRemaining = -1;
			// Because MinValue resolves to a reset far in the past, the first Update after a fresh
			// setup refills the pool.
			PreviousReset = DateTime.MinValue;
		}
	}

	public class QuestManager : Manager<QuestManagerState, IQuestManagerData>
	{
		public DockyardEvent<Quest> OnQuestAdded;
		public DockyardEvent<Quest> OnQuestRemoved;

		public DockyardEvent<int> OnQuestPointChange;
		public DockyardEvent<int> OnQuestPointReset;

		private DynamicValue<int> maxQuestPoints;

		private List<Quest> quests;
		public Quest[] Quests { get { return quests.ToArray(); } }

		private DateTime nextPointReset;

		#region Generic Methods

		protected override void Start()
		{
			quests = new List<Quest>();

			foreach(var questData in State.QuestData.Values)
			{
				var quest = new Quest(questData);

				quests.Add(quest);
			}

			OnQuestAdded = new DockyardEvent<Quest>();
			OnQuestRemoved = new DockyardEvent<Quest>();

			OnQuestPointChange = new DockyardEvent<int>();
			OnQuestPointReset = new DockyardEvent<int>();

			maxQuestPoints = Registry.GetValue<int>("quests.max-points");
			// A new maximum re-announces the current remaining count so listeners refresh; the
			// count itself is not clamped until the next point change.
			maxQuestPoints.OnValueChange.StrippedEvent += () => OnQuestPointChange.Fire(State.QuestPointsRemaining);

			if(State.QuestPointsRemaining == -1)
				State.QuestPointsRemaining = maxQuestPoints;

			nextPointReset = CalculateNextPointReset();
		}

		/// <summary>
		/// Takes the time of day of the last reset and returns the first daily reset time not
		/// earlier than it, on the same date. Past the last entry it wraps to the first entry on
		/// the next day. With times 06:00 and 18:00, a reset at 10:00 gives 18:00 that day, and
		/// 20:30 gives 06:00 the next day. The scan relies on the times being in ascending order,
		/// and an empty array throws on the first read.
		/// </summary>
		private DateTime CalculateNextPointReset()
		{
			var preReset = State.PreviousReset;
			var time = TimeSpan.FromHours(preReset.Hour) + TimeSpan.FromMinutes(preReset.Minute) + TimeSpan.FromSeconds(preReset.Second) + TimeSpan.FromMilliseconds(preReset.Millisecond);

			var index = 0;
			var reset = Data.DailyPointResetTimes[0];

			// Find the first daily reset that is AFTER the previous.
			while(Data.DailyPointResetTimes[index] < time)
			{
				++index;

				if(index >= Data.DailyPointResetTimes.Length)
				{
					reset = TimeSpan.FromDays(1) + Data.DailyPointResetTimes[0];
					break;
				}
				else
				{
					reset = Data.DailyPointResetTimes[index];
				}
			}

			// Date turns the current date time into just a date (set time to 00:00). Then add our reset time offset!
			return preReset.Date + reset;
		}

		internal override void Prestige()
		{
			foreach(var quest in quests)
			{
				// Each quest is removed from its data entry as well, so Start will not rebuild it
				// after a prestige.
				quest.Remove(); // Make sure to tell the quest to remove itself!
				State.QuestData.Remove(quest.Data.Definition.SerializationKey);
			}

			quests.Clear();

			ResetPoints();
		}

		internal override void Update()
		{
			if(Time.ServerNow > nextPointReset)
				ResetPoints();

			// Iterates the Quests copy, so a quest update may add or remove quests without
			// breaking the loop.
			foreach(var quest in Quests)
				quest.Update();
		}

		#endregion

		#region Quest Points

		public void ResetPoints()
		{
			State.PreviousReset = Time.ServerNow;
			nextPointReset = CalculateNextPointReset();

			// Passes the points used since the last reset: with a maximum of 5 and 2 left,
			// listeners get 3.
			OnQuestPointReset.Fire(maxQuestPoints - State.QuestPointsRemaining);

			State.QuestPointsRemaining = maxQuestPoints;

			// A zero change still runs the availability pass and fires the change event for the
			// refilled pool.
			ChangeQuestPoints(0); // Trigger available-pool stuff
		}

		/// <summary>
		/// Applies the change, throws if the pool goes negative and caps it at the maximum. A
		/// refund at 5 of 5 stays at 5, and spending the last point leaves 0, which locks every
		/// quest still pending acceptance.
		/// </summary>
		private void ChangeQuestPoints(int delta)
		{
			State.QuestPointsRemaining += delta;

			if(State.QuestPointsRemaining < 0)// should never happen if quest is locked correctly
				throw new Exception("Quest points too low!");

			if(State.QuestPointsRemaining > maxQuestPoints)
				State.QuestPointsRemaining = maxQuestPoints;

			var available = State.QuestPointsRemaining > 0;

			// Update quests pool states
			foreach(var quest in quests)
				if(available)
				{
					if(quest.Data.State == QuestState.LOCKED)
						quest.SetAvailable(true); // Make available
				}
				else
				{
					if(quest.Data.State == QuestState.PENDING_ACCEPTANCE)
						quest.SetAvailable(false); // Lock available quests
				}

			OnQuestPointChange.Fire(State.QuestPointsRemaining);

		}

		#endregion

		#region Altering Quests

		public void AddQuest(IQuestDefinition questDefinition)
		{
			if(State.QuestData.ContainsKey(questDefinition.SerializationKey))
				throw new Exception("Quest Manager already has a quest serialized under '" + questDefinition.SerializationKey + "'");

			var data = new QuestData(questDefinition);
			var quest = new Quest(data);

			// Storing the data in state lets Start rebuild this quest later; a second quest with
			// the same key is rejected above.
			State.QuestData.Add(questDefinition.SerializationKey, data);
			quests.Add(quest);

			OnQuestAdded.Fire(quest);
		}

		#endregion

		#region Accept / Abandon Quests
		// These methods affect Quest Points

		public void AcceptQuest(IQuestDefinition questDefinition)
		{
			// Checked before Accept, so a quest is never accepted with an empty pool.
			if(State.QuestPointsRemaining <= 0) // You don't have any left
				throw new Exception("Quest is being activated when the player has no energy left!");

			GetQuest(questDefinition).Accept();

			ChangeQuestPoints(-1);
		}

		public void TurnInQuest(IQuestDefinition questDefinition)
		{
			// Turning in spends or refunds no points; it only counts toward the finished-quests
			// statistic.
			GetQuest(questDefinition).TurnIn();

			StatisticsManager.AddToStatistic(Statistic.QUESTS_FINISHED, 1);
		}

		public void AbandonQuests(IQuestGroup group)
		{
			foreach(var quest in quests.Where(quest => quest.Data.Definition.Group.ID == group.ID))
			{
				quest.Invalidate();
				AbandonQuest(quest);
			}
		}

		public void AbandonQuest(Quest quest)
		{
			quest.Abandon();

			// Each abandoned quest refunds one point, so abandoning a group refunds one per quest
			// in it.
			ChangeQuestPoints(1);
		}

		public void RemoveQuests(IQuestGroup group)
		{
			// ToArray takes a snapshot, because RemoveQuest changes the list while it is being
			// walked.
			foreach(var quest in quests.Where(quest => quest.Data.Definition.Group.ID == group.ID).ToArray())
				RemoveQuest(quest);
		}

		/// <summary>
		/// Removing a quest refunds no points and deletes its persisted data, so it is gone for
		/// good.
		/// </summary>
		public void RemoveQuest(Quest quest)
		{
			quests.Remove(quest);
			quest.Remove();

			State.QuestData.Remove(quest.Data.Definition.SerializationKey);

			OnQuestRemoved.Fire(quest);
		}

		#endregion

		#region Getting Quests

		private Quest GetQuest(IQuestDefinition questDefinition)
		{
			var quest = GetQuestSilent(questDefinition);

			if(quest == null)
				throw new Exception("No quest loaded for definition: " + questDefinition.SerializationKey);
			else
				return quest;
		}

		private Quest GetQuestSilent(IQuestDefinition questDefinition)
		{
			// Matches by serialization key rather than by object, and returns null when no quest
			// matches.
			return quests.FirstOrDefault(q => q.Data.Definition.SerializationKey == questDefinition.SerializationKey);
		}

		#endregion

		#region Manager

		internal override string Key { get { return "Quests"; } }

		#endregion

	}
}
