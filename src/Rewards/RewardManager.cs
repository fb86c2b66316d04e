/*
 * Singleton store of live rewards under increasing integer IDs, plus static droppers that the
 * currency rewards use when collection is shown rather than instant. RegisterReward attaches the
 * definition to the data, has the definition build the reward and stores it. On Start, each loaded
 * reward's type is matched by GUID against the types in Data. PostLoad then refreshes the value of
 * every reward that is not frozen. An unknown ID is logged and yields null, and freezing or
 * collecting it does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordeVex.Encryption;
using Oxford.GameMath;
using Oxford.Management;
using Oxford.Managers;
using Oxford.Util;
using Oxford.Util.LitJson;

namespace Oxford.Rewards
{
	public class RewardManagerState : ManagerState
	{
		public Dictionary<int, Reward> rewards;
		public int currentID;
		
		internal override void InitialSetup()
		{
			rewards = new Dictionary<int, Reward>();
		}
	}

	public class RewardManager : ManagerSingleton<RewardManagerState, IRewardManagerData, RewardManager>
	{
		internal static IDropper<BigInteger> m_gold_dropper;
		internal static IDropper<ProtectedInt> m_premium_dropper;
		internal static IDropper<BigInteger> m_alternate_dropper;

		#region Literal Manager

		protected override void Start()
		{
			base.Start();

			foreach(var reward in State.rewards.Values)
			{
				var serialized = reward.Data.Definition.Type;
				// Swaps the stored type object for the entry in Data.Types with the same GUID.
				var loaded = Data.Types.FirstOrDefault(t => t.GUID == serialized.GUID);

				Assert.NotNull(loaded, "Unable to match type with " + serialized.Name + ":" + serialized.GUID);

				reward.Data.Definition.Type = loaded;
			}
		}
		
		public static int RegisterReward(IRewardDefinition rewardDefinition, RewardData data)
		{
			// Pre-increment makes the first ID 1; removing a reward never lowers the counter, so
			// IDs are not handed out again by it.
			var id = ++Instance.State.currentID;

			data.Definition = rewardDefinition;

			if(Instance.State.rewards.ContainsKey(id))
				throw new System.Exception("State already contained ID " + id);

			var reward = rewardDefinition.CreateReward(data);

			Instance.State.rewards.Add(id, reward);

			return id;
		}

		/// <summary>
		/// Must be called before any currency reward is collected with a type other than NONE,
		/// since those payouts go through these droppers.
		/// </summary>
		public static void SetDroppers(IDropper<BigInteger> gold, IDropper<ProtectedInt> prem, IDropper<BigInteger> alt)
		{
			m_gold_dropper = gold;
			m_premium_dropper = prem;
			m_alternate_dropper = alt;
		}

		// Update relative/"refreshable" values
		internal override void PostLoad()
		{
			foreach(var kv in State.rewards)
				kv.Value.UpdateRewardValue();
		}

		public static void FreezeReward(int id)
		{
			var reward = GetReward(id);

			if(reward != null)
				reward.FreezeReward();
		}

		public static Reward GetReward(int id)
		{
			Reward reward; 
			if(!Instance.State.rewards.TryGetValue(id, out reward))
			{
				Console.WriteLine("ERROR: Unable to find reward under ID " + id);
				return null;
			}

			return reward;
		}

		//things like Leaderboard prizes, achievements etc get to call these.
		public static void CollectReward(int id, bool remove = true, CollectionType collection_type = CollectionType.AUTO)
		{	
			var reward = GetReward(id);
			
			if(reward == null)
				return;

			reward.CollectReward(collection_type);

			// By default a collected reward is dropped from the store, so its ID is unknown
			// afterwards; pass false to keep it for further collections.
			if(remove)
				RemoveReward(id);
		}

		public static void RemoveReward(int id)
		{
			Instance.State.rewards.Remove(id);
		}

		#endregion

		#region Manager

		internal override string Key { get { return "Rewards"; } }

		#endregion
	}
}
