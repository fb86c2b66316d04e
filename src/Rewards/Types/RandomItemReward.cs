using System.Collections.Generic;
using System.Linq;
using Oxford.Balance;
using Oxford.Items;
using Oxford.Management;
using Oxford.Util;
using Oxford.Util.Extensions;
using Oxford.Util.LitJson;

namespace Oxford.Rewards.Types
{
	/// <summary>
	/// Reward that picks one item from a category at construction, weighting the choice by each
	/// item's rarity weight. Only items that are available, rewardable and have a rarity ID at or
	/// above the minimum are eligible. The chosen definition is stored with the category and
	/// minimum, so a loaded reward keeps its pick instead of rolling again. The item manager
	/// reference is not stored; it is fetched in the constructor and again in Construct after
	/// loading. HasItems applies the same filter, so a caller can check that a pool is not empty.
	/// Collecting purchases the item if not yet owned, and equipping works as for a fixed item
	/// reward.
	/// </summary>
	public class RandomItemReward : Reward, Constructible
	{
		[SerializeField] private IItemDefinition itemDefinition;
		[SerializeField] private ICategoryDefinition category;
		[SerializeField] private int minimumRarity;

		/// <summary>
		/// Not serialized; taken from ManagerPack when the reward is constructed or loaded.
		/// </summary>
		private ItemManager itemManager;

		public RandomItemReward(RewardData data, ICategoryDefinition category, int minimumRarity) : base(data)
		{
			itemManager = ManagerPack.GetManager<ItemManager>();

			this.category = category;
			this.minimumRarity = minimumRarity;
			// The pick is made once here; later refreshes never re-roll it, since UpdateValue does
			// nothing.
			itemDefinition = GetItemPool(category, minimumRarity).RandomByWeight(i => i.Definition.Rarity.Weight).Definition;
		}

		public IItemDefinition ChosenDefinition
		{
			get { return itemDefinition; }
		}

		public static bool HasItems(ICategoryDefinition category, int minimumRarity)
		{
			return GetItemPool(category, minimumRarity).Any(); // one iteration enough for a bool!
		}

		private static IEnumerable<Item> GetItemPool(ICategoryDefinition category, int minimumRarity)
		{
			// A minimum of 2 keeps items whose rarity ID is 2 or more and drops lower ones.
			return ManagerPack.GetManager<ItemManager>().GetCategory(category).Where(i => i.IsAvailable && i.Definition.Rarity.ID >= minimumRarity && i.Definition.Rewardable);
		}

		protected override void Collect(CollectionType type)
		{
			var item = itemManager.GetLoadedItem(itemDefinition);

			if(!item.State.Purchased)
				itemManager.Purchase(item);
		}

		protected override void UpdateValue()
		{
		}

		public override string ReadableName { get { return itemDefinition.DisplayName; } }
		public override string Value { get { return itemDefinition.DisplayName; }}
		public override string ReadableDescription { get { return itemDefinition.Modifier.ReadableName + " " + itemDefinition.Modifier.ReadableChange(); } }
		public override IRarityDefinition Rarity { get { return itemDefinition.Rarity; } }

		public override bool Enablable { get { return true; } }

		public override string EnableDescription
		{
			get { return "Equip"; }
		}

		public override void SetEnabled(bool enabled)
		{
			Assert.True(enabled, "Only equiping is supported, not un-equiping");

			itemManager.EquipItem(itemManager.GetLoadedItem(itemDefinition));
		}

		void Constructible.Construct()
		{
			itemManager = ManagerPack.GetManager<ItemManager>();
		}
	}
}
