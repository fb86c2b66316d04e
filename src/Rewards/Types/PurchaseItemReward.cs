/*
 * Reward that grants one specific item. Collecting looks up the loaded item in the ItemManager and
 * purchases it only if it is not already owned, so the collection type has no effect here. Name,
 * value, description and rarity all come from the item definition. It supports equipping but not
 * unequipping: SetEnabled asserts that enabled is true, then equips the loaded item.
 */
using Oxford.Balance;
using Oxford.Items;
using Oxford.Management;
using Oxford.Util;
using Oxford.Util.LitJson;

namespace Oxford.Rewards.Types
{
	public class PurchaseItemReward : Reward
	{
		[SerializeField] private IItemDefinition itemDefinition;

		public PurchaseItemReward(RewardData data, IItemDefinition itemDefinition) : base(data)
		{
			this.itemDefinition = itemDefinition;
		}

		protected override void Collect(CollectionType type)
		{
			var manager = ManagerPack.GetManager<ItemManager>();
			var item = manager.GetLoadedItem(itemDefinition);

			if(!item.State.Purchased)
				manager.Purchase(item);
		}

		protected override void UpdateValue()
		{
		}

		public override string Value { get { return itemDefinition.DisplayName; } }
		public override string ReadableName { get { return itemDefinition.DisplayName; } }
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

			var manager = ManagerPack.GetManager<ItemManager>();
			manager.EquipItem(manager.GetLoadedItem(itemDefinition));
		}
	}
}
