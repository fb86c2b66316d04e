using System;
using System.Collections.Generic;
using Example;
using Oxford.EventTracking;
using Oxford.Heros;
using Oxford.Management;
using Oxford.Managers;
using Oxford.Quests;
using Oxford.Rewards;
using Oxford.Timing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Oxford.Tests
{
	/// <summary>
	/// Starts games the way example/Program.cs does, at a fixed server time, one second a frame.
	/// </summary>
	internal static class Game
	{
		internal static readonly DateTime Now = new DateTime(2026, 3, 2, 12, 0, 0, DateTimeKind.Utc);
		private static float realTime;

		internal static GameData Data { get; private set; }

		/// <summary>
		/// Online at now (Now by default), or offline on the time cached in the save.
		/// </summary>
		internal static GameManager New(string save = null, GameData data = null, DateTime? now = null, bool online = true)
		{
			HostData.SetRegistry();
			if(online)
			{
				Time.Init(now ?? Now, 0);
			}
			else
			{
				Time.Init();
			}
			realTime = 0;
			EnemyManager.PauseTime = false;
			// Each game stands for a new process: the idle gold of the games before stops listening.
			Time.ServerConnected = new Util.DockyardEvent();
			Time.ServerConnectionLost = new Util.DockyardEvent();
			Data = data ?? HostData.Make();
			return new GameManager(new[] { Data }, save);
		}

		internal static void Run(this GameManager game, int seconds)
		{
			for(int i = 0; i < seconds; i++)
			{
				realTime += 1;
				game.Update(1f, realTime);
			}
		}

		/// <summary>
		/// The knight at level 5 does 50 damage a second.
		/// </summary>
		internal static void UnlockKnight()
		{
			var heroes = Get<HeroManager>();
			heroes.unlockHero(Data.Definitions[0]);
			heroes.levelHero(Data.Definitions[0], 4);
		}

		internal static T Get<T>() where T : Manager
		{
			return ManagerPack.GetManager<T>();
		}
	}

	internal class QuestGroup : IQuestGroup
	{
		public string ID { get; set; }
	}

	internal class QuestDefinition : IQuestDefinition
	{
		public string SerializationKey { get; set; }
		public IQuestGroup Group { get; set; }
		public EventTrigger Trigger { get; set; }
	}

	/// <summary>
	/// A host reward definition; what it creates is not saved, as a reward is created only once.
	/// </summary>
	internal class RewardDefinition : IRewardDefinition
	{
		private Func<RewardData, Reward> create;

		internal RewardDefinition(IRewardType type, Func<RewardData, Reward> create)
		{
			Type = type;
			this.create = create;
		}

		public IRewardType Type { get; set; }

		public Reward CreateReward(RewardData data)
		{
			return create(data);
		}
	}

	internal class Dropper<T> : IDropper<T>
	{
		internal readonly List<T> Drops = new List<T>();

		public void DropMulti(T amount, bool lerp)
		{
			Drops.Add(amount);
		}
	}
}
