using Oxford.Management;

namespace Oxford.Rewards
{
	/// <summary>
	/// NONE pays into the Bank; AUTO and LERP go through the host's droppers, LERP animated.
	/// </summary>
	public enum CollectionType
	{
		AUTO,
		NONE,
		LERP
	}

	/// <summary>
	/// The host's display of a collected amount, handed in through RewardManager.SetDroppers.
	/// </summary>
	public interface IDropper<T>
	{
		void DropMulti(T amount, bool lerp);
	}

	/// <summary>
	/// A kind of reward, matched by GUID after loading.
	/// </summary>
	public interface IRewardType
	{
		string GUID { get; }
		string Name { get; }
	}

	/// <summary>
	/// The host's definition of a reward, which makes the reward itself.
	/// </summary>
	public interface IRewardDefinition
	{
		IRewardType Type { get; set; }
		Reward CreateReward(RewardData data);
	}

	/// <summary>
	/// The host's reward types.
	/// </summary>
	public interface IRewardManagerData : IManagerData
	{
		IRewardType[] Types { get; }
	}
}
