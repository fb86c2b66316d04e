using System;
using Oxford.EventTracking;
using Oxford.GameMath;
using Oxford.Management;
using Oxford.Statistics;
using Oxford.Util;

namespace Oxford.Quests
{
	/// <summary>
	/// A quest's place in its life.
	/// </summary>
	public enum QuestState
	{
		LOCKED,
		PENDING_ACCEPTANCE,
		ACCEPTED,
		COMPLETE,
		TURNED_IN,
		ABANDONED
	}

	/// <summary>
	/// A group of quests, removed or abandoned together.
	/// </summary>
	public interface IQuestGroup
	{
		string ID { get; }
	}

	/// <summary>
	/// The host's definition of a quest; SerializationKey is its save key.
	/// </summary>
	public interface IQuestDefinition
	{
		string SerializationKey { get; }
		IQuestGroup Group { get; }
		EventTrigger Trigger { get; }
	}

	/// <summary>
	/// The host's quest settings: the times of day when quest points refill.
	/// </summary>
	public interface IQuestManagerData : IManagerData
	{
		TimeSpan[] DailyPointResetTimes { get; }
	}

	/// <summary>
	/// The saved part of a quest.
	/// </summary>
	public class QuestData
	{
		public QuestData(IQuestDefinition definition)
		{
			Definition = definition;
			State = QuestState.PENDING_ACCEPTANCE;
		}

		public IQuestDefinition Definition { get; private set; }
		public QuestState State { get; internal set; }

		/// <summary>
		/// The statistic when the quest was accepted; the trigger counts from it.
		/// </summary>
		public BigInteger TriggerStart { get; internal set; }
	}

	/// <summary>
	/// A quest; an accepted one listens to its trigger under "quest-" and its key.
	/// </summary>
	public class Quest
	{
		public Quest(QuestData data)
		{
			Data = data;
			if(Data.State == QuestState.ACCEPTED)
			{
				Subscribe();
			}
		}

		public QuestData Data { get; private set; }

		private string TriggerKey { get { return "quest-" + Data.Definition.SerializationKey; } }

		public void SetAvailable(bool available)
		{
			Data.State = available ? QuestState.PENDING_ACCEPTANCE : QuestState.LOCKED;
		}

		public void Accept()
		{
			Data.State = QuestState.ACCEPTED;
			Data.TriggerStart = StatisticsManager.GetStatistic(Data.Definition.Trigger.Statistic);
			Subscribe();
		}

		public void TurnIn()
		{
			Assert.Equal(QuestState.COMPLETE, Data.State, "Only a complete quest can be turned in");
			Data.State = QuestState.TURNED_IN;
		}

		public void Invalidate()
		{
			EventTracker.ClearTrigger(TriggerKey);
		}

		public void Remove()
		{
			Invalidate();
		}

		public void Abandon()
		{
			Invalidate();
			Data.State = QuestState.ABANDONED;
		}

		/// <summary>
		/// A turned in or abandoned quest leaves the manager.
		/// </summary>
		public void Update()
		{
			if(Data.State == QuestState.TURNED_IN || Data.State == QuestState.ABANDONED)
			{
				ManagerPack.GetManager<QuestManager>().RemoveQuest(this);
			}
		}

		private void Subscribe()
		{
			EventTracker.Subscribe(TriggerKey, Data.Definition.Trigger, Data.TriggerStart, () => { }, () => Data.State = QuestState.COMPLETE);
		}
	}
}
