/*
 * Reward paying a fixed sum of gold, scaled once by the multiplier at construction through
 * BigInteger.MultiplyFloating. Collection with NONE adds it directly to the bank; any other type
 * hands it to the gold dropper, with the flag true for LERP. Since UpdateValue is empty,
 * refreshing or freezing leaves the sum unchanged.
 */
using Oxford.GameMath;
using Oxford.Items;
using Oxford.Managers;
using Oxford.Util.LitJson;

namespace Oxford.Rewards.Types
{
	public class GoldReward : Reward
	{
		[SerializeField] private BigInteger gold;

		//used for the UI
		[SerializeField] private IRarityDefinition rarity;

		public GoldReward(RewardData data, BigInteger gold, IRarityDefinition rarity) : base(data)
		{
			this.gold = BigInteger.MultiplyFloating(gold, Data.Multiplier);
			
			this.rarity = rarity;
		}

		protected override void Collect(CollectionType type)
		{
			if(type == CollectionType.NONE)
				Bank.Instance.addGold(gold);
			else
				RewardManager.m_gold_dropper.DropMulti(gold, type == CollectionType.LERP);
		}

		protected override void UpdateValue()
		{	
		}

		public override string ReadableName { get { return gold.ToReadable() + " Gold"; } }
		public override string Value { get { return gold.ToReadable(); } }
		public override string ReadableDescription { get { return "Oooh, shiny."; } }
		public override IRarityDefinition Rarity { get { return rarity; } }
	}
}
