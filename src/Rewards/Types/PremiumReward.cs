/*
 * Reward paying premium currency, fixed at construction as the ceiling of the amount times the
 * multiplier. An amount of 5 with a multiplier of 1.5 gives 7.5, which rounds up to 8. NONE adds
 * it straight to the bank as a ProtectedInt; other types go through the premium dropper, with the
 * flag set for LERP.
 */
using NordeVex.Encryption;
using Oxford.Items;
using Oxford.Managers;
using Oxford.Util.LitJson;

namespace Oxford.Rewards.Types
{
	public class PremiumReward : Reward
	{
		[SerializeField] private int premium;

		//used for the UI
		[SerializeField] private IRarityDefinition rarity;

		public PremiumReward(RewardData data, int premium, IRarityDefinition rarity) : base(data)
		{
			this.rarity = rarity;
			this.premium = (int) System.Math.Ceiling(premium * Data.Multiplier);
		}

		protected override void Collect(CollectionType type)
		{
			if(type == CollectionType.NONE)
				Bank.Instance.addPremium((ProtectedInt) premium);
			else
				RewardManager.m_premium_dropper.DropMulti((ProtectedInt) premium, type == CollectionType.LERP);
		}

		protected override void UpdateValue()
		{
		}

		public override string ReadableName { get { return premium + " Gems"; } }
		public override string Value { get { return premium.ToString(); } }
		public override string ReadableDescription { get { return "Oooh, even more shiny!"; } }
		public override IRarityDefinition Rarity { get { return rarity; } }
	}
}
