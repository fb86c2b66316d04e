/*
 * Supplies the example host's balance values and a single data object for the library's managers.
 * SetRegistry fills the balance registry. Make builds a GameData that implements all six data
 * interfaces, and Manager.Load gives each manager the first data object of its type, so that one
 * object serves them all. SetRegistry must run before any item modifier is applied:
 * RegistryModifier.LoadValue reads its key through Registry.GetValue(string), which indexes the
 * dictionary directly and throws for a key that was never set or read.
 */
using System;
using System.Collections.Generic;
using Oxford;
using Oxford.Balance;
using Oxford.EventTracking;
using Oxford.GameMath;
using Oxford.Heros;
using Oxford.Heros.Attributes;
using Oxford.Items;
using Oxford.Quests;
using Oxford.Rewards;
using Oxford.Statistics;
using Oxford.Tutorials;
using Oxford.Util;

namespace Example
{
	/// <summary>
	/// The host's data for every manager that takes some.
	/// </summary>
	public class GameData : IHeroManagerData, IItemManagerData, IRewardManagerData, IQuestManagerData, ITutorialTrackerData, IIdleGoldData
	{
		public BigInteger BalanceStartCost { get; set; }
		public int BalanceStartID { get; set; }
		public IHeroDefinition[] Definitions { get; set; }
		public BalanceData[] BalanceData { get; set; }
		public int ReviveLevelMax { get; set; }
		public int ReviveLevelStart { get; set; }
		public TimeSpan ReviveTimePerLevel { get; set; }
		public Listionary<ICategoryDefinition, IItemDefinition> Items { get; set; }
		public Dictionary<ICategoryDefinition, IItemDefinition> DefaultItems { get; set; }
		public IRewardType[] Types { get; set; }
		public TimeSpan[] DailyPointResetTimes { get; set; }
		public ITutorialDefinition[] Tutorials { get; set; }
		public TimeSpan MaximumTime { get; set; }
	}

	public class HeroDefinition : IHeroDefinition
	{
		public string Name { get; set; }
		public HeroAttribute[] Attributes { get; set; }
		public int BalanceID { get; set; }
		public BigInteger InitialCost { get; set; }
		public BigInteger BaseDamage { get; set; }
	}

	/// <summary>
	/// Categories are equal by GUID, so a loaded copy finds its items.
	/// </summary>
	public class Category : ICategoryDefinition
	{
		/// <summary>
		/// Must be non-null wherever a Category is hashed, because GetHashCode calls
		/// GUID.GetHashCode.
		/// </summary>
		public string GUID { get; set; }

		/// <summary>
		/// Equal only to another Category with the same GUID, so a rebuilt Category "weapons" finds
		/// the entries stored under Make's instance.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as Category;
			return other != null && other.GUID == GUID;
		}

		public override int GetHashCode()
		{
			return GUID.GetHashCode();
		}
	}

	public class Rarity : IRarityDefinition
	{
		public int ID { get; set; }
		public float Weight { get; set; }
	}

	public class ItemDefinition : IItemDefinition
	{
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string GUID { get; set; }
		public bool Available { get; set; }
		public bool Rewardable { get; set; }
		public ICategoryDefinition Category { get; set; }
		public RegistryModifier Modifier { get; set; }
		public Cost Cost { get; set; }
		public IRarityDefinition Rarity { get; set; }
	}

	public class RewardType : IRewardType
	{
		public string GUID { get; set; }
		public string Name { get; set; }
	}

	public class TutorialDefinition : ITutorialDefinition
	{
		public string Key { get; set; }
		public bool StartImmediately { get; set; }
		public EventTrigger StartTrigger { get; set; }
		public ITutorialDefinition ChainTutorial { get; set; }
		public bool BlockingTutorial { get; set; }
	}

	/// <summary>
	/// The balance values and data that the example host hands to the library.
	/// </summary>
	public static class HostData
	{
		public static void SetRegistry()
		{
			// The argument fixes each value's type: 10 gives a DynamicValue<int> and 0.05f gives a
			// DynamicValue<float>. Reading a key back as another type throws InvalidCastException
			// in Registry.GetValue<T>.
			Registry.SetValue("levels.health-base", 10);
			Registry.SetValue("levels.health-multiplier", new Rational(15, 1));
			Registry.SetValue("levels.health-mod", new Rational(155, 100));
			Registry.SetValue("levels.health-mod-late", new Rational(115, 100));
			Registry.SetValue("levels.late-crossover", 140);
			// Target of the golden sword's modifier: with its 0.1 change applied, this reads 0.05
			// × 1.1 ≈ 0.055.
			Registry.SetValue("enemies.super-loot.chance", 0.05f);
			Registry.SetValue("quests.max-points", 3);
		}

		public static GameData Make()
		{
			var weapons = new Category { GUID = "weapons" };
			// Its null modifier key makes IsEmpty true, and Cost(0) passes CanAfford for any
			// premium balance of zero or more.
			var sword = new ItemDefinition
			{
				Name = "sword", DisplayName = "Sword", GUID = "sword", Available = true, Category = weapons,
				Modifier = new RegistryModifier(null, 0, null), Cost = new Cost(0), Rarity = new Rarity { ID = 1, Weight = 10 }
			};
			// Buying it spends 10 premium through Cost.Consume, and its rarity ID 2 is above the
			// sword's 1.
			var goldenSword = new ItemDefinition
			{
				Name = "golden-sword", DisplayName = "Golden Sword", GUID = "golden-sword", Available = true, Rewardable = true,
				Category = weapons, Modifier = new RegistryModifier("enemies.super-loot.chance", 0.1, "Super loot chance"),
				Cost = new Cost(10), Rarity = new Rarity { ID = 2, Weight = 1 }
			};
			var items = new Listionary<ICategoryDefinition, IItemDefinition>();
			items.Add(weapons, sword);
			items.Add(weapons, goldenSword);

			// Attributes must be listed by rising Level, because Hero walks them by
			// State.NextAttributeIndex. The first-kill trigger keeps Difficulty 1, so it completes
			// once ENEMIES_KILLED has grown by 1 from its count at subscription.
			return new GameData
			{
				BalanceStartCost = 50,
				BalanceStartID = 100,
				Definitions = new IHeroDefinition[]
				{
					Hero("Knight", 10, new HeroAttribute { Level = 10, DamageBonus = 0.5f, TapDamageBump = 0.05f }, new HeroAttribute { Level = 25, DamageBonus = 1f, TapDamageBump = 0.1f }),
					Hero("Archer", 40, new HeroAttribute { Level = 10, DamageBonus = 0.5f, TapDamageBump = 0.05f }),
					Hero("Mage", 150, new HeroAttribute { Level = 10, DamageBonus = 1f, TapDamageBump = 0.1f })
				},
				BalanceData = new[] { new BalanceData { CostMultiplier = 1 }, new BalanceData { CostMultiplier = 5 }, new BalanceData { CostMultiplier = 5 } },
				ReviveLevelStart = 10,
				ReviveLevelMax = 30,
				ReviveTimePerLevel = TimeSpan.FromMinutes(1),
				Items = items,
				DefaultItems = new Dictionary<ICategoryDefinition, IItemDefinition> { { weapons, sword } },
				Types = new IRewardType[]
				{
					new RewardType { GUID = "gold", Name = "Gold" }, new RewardType { GUID = "gems", Name = "Gems" },
					new RewardType { GUID = "shards", Name = "Shards" }, new RewardType { GUID = "item", Name = "Item" }
				},
				DailyPointResetTimes = new[] { TimeSpan.FromHours(6), TimeSpan.FromHours(18) },
				Tutorials = new ITutorialDefinition[]
				{
					new TutorialDefinition { Key = "first-kill", StartTrigger = new EventTrigger { Statistic = Statistic.ENEMIES_KILLED, Amount = 1 } }
				},
				MaximumTime = TimeSpan.FromHours(8)
			};
		}

		/// <summary>
		/// BalanceID and InitialCost stay at their defaults, so InitialCost is a BigInteger that is
		/// not Initialized.
		/// </summary>
		private static HeroDefinition Hero(string name, int baseDamage, params HeroAttribute[] attributes)
		{
			return new HeroDefinition { Name = name, BaseDamage = baseDamage, Attributes = attributes };
		}
	}
}
