using Oxford.Balance;
using Oxford.Management;
using Oxford.Util;
using System.Collections.Generic;

namespace Oxford.Items
{
	/// <summary>
	/// An item category; a player equips one item of each.
	/// </summary>
	public interface ICategoryDefinition
	{
		string GUID { get; }
	}

	/// <summary>
	/// An item rarity; higher IDs are rarer, and Weight is the chance of being picked.
	/// </summary>
	public interface IRarityDefinition
	{
		int ID { get; }
		float Weight { get; }
	}

	/// <summary>
	/// The host's definition of an item.
	/// </summary>
	public interface IItemDefinition
	{
		string Name { get; }
		string DisplayName { get; }
		string GUID { get; }
		bool Available { get; }
		bool Rewardable { get; }
		ICategoryDefinition Category { get; }
		RegistryModifier Modifier { get; }
		Cost Cost { get; }
		IRarityDefinition Rarity { get; }
	}

	/// <summary>
	/// The host's items by category, and the item each category starts with.
	/// </summary>
	public interface IItemManagerData : IManagerData
	{
		Listionary<ICategoryDefinition, IItemDefinition> Items { get; }
		Dictionary<ICategoryDefinition, IItemDefinition> DefaultItems { get; }
	}
}
