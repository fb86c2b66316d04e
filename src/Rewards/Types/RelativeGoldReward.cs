/*
 * Gold reward sized relative to the gold value of the maximum level: the fraction times the
 * multiplier times that value. A fraction of 0.5 with a multiplier of 2 and a level value of 1000
 * gives 1000. It subscribes to level changes in the constructor and again in Construct after
 * loading, and each change recalculates unless the reward is frozen. Collecting unsubscribes
 * unless the reward may be collected again. The payout works as for a plain gold reward.
 */
using Oxford.GameMath;
using Oxford.Items;
using Oxford.Management;
using Oxford.Managers;
using Oxford.Util.LitJson;

namespace Oxford.Rewards.Types
{
	public class RelativeGoldReward : Reward, Constructible
	{
		[SerializeField] private BigInteger gold;
		[SerializeField] private float relativeGold;

		//used for the UI
		[SerializeField] private IRarityDefinition rarity;

		/// <summary>
		/// Not marked for serialization; it stays false until the first recalculation.
		/// </summary>
		private bool calculated = false;

		public RelativeGoldReward(RewardData data, float relativeGold, IRarityDefinition rarity) : base(data)
		{
			this.relativeGold = relativeGold;
			this.rarity = rarity;

			Hook();

			UpdateValue();
		}

		private void Hook()
		{
			LevelManager.m_level_changed.StrippedEvent += UpdateRewardValue;
		}

		protected override void Collect(CollectionType type)
		{
			// Collected for good, the reward no longer follows level changes.
			if(!Data.AllowMultiCollection)
				LevelManager.m_level_changed.StrippedEvent -= UpdateRewardValue;

			if(type == CollectionType.NONE)
				Bank.Instance.addGold(gold);
			else
				RewardManager.m_gold_dropper.DropMulti(gold, type == CollectionType.LERP);
		}

		protected override void UpdateValue()
		{
			// Marks the amount as computed so the Value getter stops forcing a recalculation.
			calculated = true;

			var maxLevelGold = GameManager.Instance.LevelManager.MaxLevel.GoldValue;

			gold = BigInteger.MultiplyFloating(maxLevelGold, relativeGold * Data.Multiplier);
			OnValueChanged.Fire();
		}

		public override string ReadableName { get { return Value + " Gold"; } }
		public override string Value
		{
			get
			{
				// A loaded instance may not have recalculated yet; compute once before first
				// display, unless it is frozen.
				if(!calculated)
					UpdateRewardValue();
				
				return gold.ToReadable();
			}
		}


		public override string ReadableDescription { get { return "Oooh, shiny."; } }
		public override IRarityDefinition Rarity { get { return rarity; } }

		void Constructible.Construct()
		{
			Hook();
		}
	}
}
