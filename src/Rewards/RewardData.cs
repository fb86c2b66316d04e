/*
 * Per-reward settings: a multiplier that subtypes apply to their amount and whether the reward may
 * be collected more than once. The reward manager fills in Definition when it registers the
 * reward.
 */
namespace Oxford.Rewards
{
	public class RewardData
	{
		public IRewardDefinition Definition { get; internal set; }
		public float Multiplier { get; private set; }
		public bool AllowMultiCollection { get; private set; }

		/// <summary>
		/// Single-argument forms default to collecting once or to a multiplier of 1.
		/// </summary>
		public RewardData(float multiplier) : this(multiplier, false) { }

		public RewardData(bool allowMultiCollection) : this(1f, allowMultiCollection) { }

		public RewardData(float multiplier, bool allowMultiCollection)
		{
			Multiplier = multiplier;
			AllowMultiCollection = allowMultiCollection;
		}
	}
}
