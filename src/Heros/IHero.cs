using System;
using Oxford.Balance;
using Oxford.GameMath;
using Oxford.Heros.Attributes;
using Oxford.Management;

namespace Oxford.Heros
{
	/// <summary>
	/// A hero as the host sees it.
	/// </summary>
	public interface IHero
	{
		bool IsUnlocked { get; }
		HeroState State { get; }
		BigInteger DamagePerSecond { get; }
	}

	/// <summary>
	/// The host's definition of a hero; HeroManager hands out its balance ID and cost.
	/// </summary>
	public interface IHeroDefinition
	{
		string Name { get; }
		HeroAttribute[] Attributes { get; }
		int BalanceID { get; set; }
		BigInteger InitialCost { get; set; }
		BigInteger BaseDamage { get; }
	}

	/// <summary>
	/// The host's hero data: definitions, the balance table and the revive timings.
	/// </summary>
	public interface IHeroManagerData : IManagerData
	{
		BigInteger BalanceStartCost { get; }
		int BalanceStartID { get; }
		IHeroDefinition[] Definitions { get; }
		BalanceData[] BalanceData { get; }
		int ReviveLevelMax { get; }
		int ReviveLevelStart { get; }
		TimeSpan ReviveTimePerLevel { get; }
	}
}
