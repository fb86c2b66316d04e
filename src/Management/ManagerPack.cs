using System.Collections.Generic;
using System.Linq;
using Oxford.Heros;
using Oxford.Items;
using Oxford.Managers;
using Oxford.Quests;
using Oxford.Rewards;
using Oxford.Statistics;
using Oxford.Timing;
using Oxford.Tutorials;
using Oxford.Util.LitJson;

namespace Oxford.Management
{
	/// <summary>
	/// Owns the running game's managers and runs their life cycle in one fixed order.
	/// </summary>
	public static class ManagerPack
	{
		private static List<Manager> managers = new List<Manager>();

		public static T GetManager<T>() where T : Manager
		{
			return managers.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// The managers exist before the save is read, so loaded objects can find them.
		/// </summary>
		internal static void Load(IEnumerable<IManagerData> data, string json)
		{
			// PlayerManager counts a prestige after HeroManager has recorded the levels of the one left.
			managers = new List<Manager>
			{
				new Time(), new StatisticsManager(), new AlarmClock(), new Bank(), new LevelManager(),
				new EnemyManager(), new HeroManager(), new PlayerManager(), new ItemManager(),
				new RewardManager(), new QuestManager(), new TutorialTracker(), new IdleGold()
			};

			var saved = json == null ? null : JsonMapper.ToObject<Dictionary<string, ManagerState>>(json);
			foreach(var manager in managers)
			{
				manager.Load(saved, data);
			}
			foreach(var manager in managers)
			{
				manager.RunStart();
			}
			foreach(var manager in managers)
			{
				manager.PostLoad();
			}
		}

		internal static void Update()
		{
			foreach(var manager in managers)
			{
				manager.Update();
			}
		}

		internal static void Prestige()
		{
			foreach(var manager in managers)
			{
				manager.Prestige();
			}
		}

		internal static string Save()
		{
			return JsonMapper.ToJson(managers.ToDictionary(m => m.Key, m => m.SavedState));
		}
	}
}
