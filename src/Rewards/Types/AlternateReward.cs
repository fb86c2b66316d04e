/*
 * Reward paying alternate currency, fixed at construction as the ceiling of the given amount times
 * the multiplier. An amount of 10 with a multiplier of 1.25 gives 12.5, which rounds up to 13.
 * With NONE it goes straight into the bank; otherwise the alternate dropper drops it, with the
 * flag set for LERP.
 */
using Oxford.GameMath;
using Oxford.Items;
using Oxford.Managers;
using Oxford.Util.LitJson;

namespace Oxford.Rewards.Types
{
	public class AlternateReward : Reward
	{
		[SerializeField] private int alternate;

		//used for the UI
		[SerializeField] private IRarityDefinition rarity;

		public AlternateReward(RewardData data, int premium, IRarityDefinition rarity) : base(data)
		{
			this.rarity = rarity;
			this.alternate = (int) System.Math.Ceiling(premium * Data.Multiplier);
		}

		protected override void Collect(CollectionType type)
		{
			if(type == CollectionType.NONE)
				Bank.Instance.addAlternate(alternate);
			else
				RewardManager.m_alternate_dropper.DropMulti(alternate, type == CollectionType.LERP);
		}

		protected override void UpdateValue()
		{
		}

		public override string ReadableName { get { return alternate + " Shards"; } }
		public override string Value { get { return alternate.ToString(); } }
		public override string ReadableDescription { get { return "Buy special rewards in the Card Tree!"; } }

		public override IRarityDefinition Rarity { get { return rarity; } }
	}
}
