/*
 * Checks ItemManager purchases and equipment: the default sword starts equipped, and the golden
 * sword costs premium unless bought free. Equipping the golden sword scales a registry value that
 * equipping the sword puts back.
 */
using System;
using System.Linq;
using NordeVex.Encryption;
using Oxford.Balance;
using Oxford.Items;
using Oxford.Managers;
using Xunit;

namespace Oxford.Tests
{
	public class ItemTests
	{
		[Fact]
		public void DefaultItemIsEquippedAndBoughtItemsSwapModifiers()
		{
			Game.New();
			var items = Game.Get<ItemManager>();
			var weapons = Game.Data.Items.Keys.Single();
			var sword = items.GetCategory(weapons)[0];
			var golden = items.GetCategory(weapons)[1];
			var chance = Registry.GetValue<float>("enemies.super-loot.chance");
			// Copied out as a float, while chance.Value below reads the live value.
			float before = chance;
			Assert.Equal(new[] { "sword", "golden-sword" }, items.GetCategory(weapons).Select(i => i.Definition.GUID));
			Assert.Same(sword, items.GetEquippedItems()[weapons]);

			Assert.Throws<Exception>(() => items.Purchase(golden));
			Bank.Instance.addPremium((ProtectedInt)15);
			bool purchased = false;
			items.Purchase(golden, false, () => purchased = true);
			Assert.True(purchased && golden.State.Purchased);
			// 15 premium less the price leaves 5, so the golden sword costs 10.
			Assert.Equal(5, Bank.Instance.Premium);

			items.EquipItem(golden);
			Assert.Same(golden, items.GetEquippedItems()[weapons]);
			Assert.False(sword.State.Equiped);
			// Five decimal places absorb float rounding of the 1.1 factor.
			Assert.Equal(before * 1.1f, chance.Value, 5);

			items.EquipItem(sword);
			Assert.Equal(before, chance.Value, 5);
		}

		[Fact]
		public void FreePurchaseCostsNothing()
		{
			Game.New();
			var items = Game.Get<ItemManager>();
			var golden = items.GetCategory(Game.Data.Items.Keys.Single())[1];

			bool purchased = false;
			items.Purchase(golden, true, () => purchased = true);

			Assert.True(purchased && golden.State.Purchased);
			// The true argument skips payment, so premium stays at its starting 0.
			Assert.Equal(0, Bank.Instance.Premium);
		}
	}
}
