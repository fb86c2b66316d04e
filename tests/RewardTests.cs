/*
 * Checks how RewardManager registers rewards, pays them and keeps them across a save. Register
 * wraps a factory in a definition of the first reward type and returns the id that later collect,
 * freeze and lookup calls use. Collecting with CollectionType.NONE pays into Bank.Instance
 * directly. A default collect or CollectionType.LERP hands the amount to the matching dropper
 * given to SetDroppers instead.
 */
using System;
using System.Linq;
using NordeVex.Encryption;
using Oxford.GameMath;
using Oxford.Items;
using Oxford.Levels;
using Oxford.Managers;
using Oxford.Rewards;
using Oxford.Rewards.Types;
using Xunit;

namespace Oxford.Tests
{
	public class RewardTests
	{
		/// <summary>
		/// The float in RewardData scales the paid amount: 1.5f turns 100 gold into 150. When no
		/// data is passed, 1f is used.
		/// </summary>
		private static int Register(Func<RewardData, Reward> create, RewardData data = null)
		{
			return RewardManager.RegisterReward(new RewardDefinition(Game.Data.Types[0], create), data ?? new RewardData(1f));
		}

		[Fact]
		public void RewardsPayIntoTheBankOrThroughTheDroppers()
		{
			Game.New();
			var gold = new Dropper<BigInteger>();
			var premium = new Dropper<ProtectedInt>();
			var shards = new Dropper<BigInteger>();
			RewardManager.SetDroppers(gold, premium, shards);

			// On a fresh game the first registered reward gets id 1.
			Assert.Equal(1, Register(d => new GoldReward(d, 100, null), new RewardData(1.5f)));
			RewardManager.CollectReward(1, true, CollectionType.NONE);
			// A default collect routes the 40 gold through the gold dropper rather than the bank.
			RewardManager.CollectReward(Register(d => new GoldReward(d, 40, null)));
			// Five premium at 1.1 lands in the bank as 6.
			RewardManager.CollectReward(Register(d => new PremiumReward(d, 5, null), new RewardData(1.1f)), true, CollectionType.NONE);
			RewardManager.CollectReward(Register(d => new PremiumReward(d, 2, null)), true, CollectionType.LERP);
			// Three alternate currency at 1.5 lands as 5, and the unscaled 7 goes to the shards
			// dropper.
			RewardManager.CollectReward(Register(d => new AlternateReward(d, 3, null), new RewardData(1.5f)), true, CollectionType.NONE);
			RewardManager.CollectReward(Register(d => new AlternateReward(d, 7, null)));
			// Collecting an id that was never registered does not throw and leaves every total
			// unchanged.
			RewardManager.CollectReward(99);

			Assert.Equal((BigInteger)150, Bank.Instance.Gold);
			Assert.Equal((BigInteger)40, gold.Drops.Single());
			Assert.Equal(6, Bank.Instance.Premium);
			Assert.Equal(2, (int)premium.Drops.Single());
			Assert.Equal((BigInteger)5, Bank.Instance.Alternate);
			Assert.Equal((BigInteger)7, shards.Drops.Single());
		}

		[Fact]
		public void RelativeGoldFollowsTheBestLevelUntilFrozen()
		{
			var game = Game.New();
			var following = Register(d => new RelativeGoldReward(d, 10f, null));
			var frozen = Register(d => new RelativeGoldReward(d, 10f, null));
			// A frozen reward keeps showing its plain factor "10", while the other reward's value
			// follows the highest level.
			RewardManager.FreezeReward(frozen);

			game.LevelManager.State.MaxLevel = new StandardLevel(30);
			// Inside a dungeon, relative gold is still based on the highest standard level (30),
			// not on the dungeon level.
			game.LevelManager.StartDungeon(1);
			RewardManager.CollectReward(following, true, CollectionType.NONE);

			Assert.Equal(game.LevelManager.MaxLevel.GoldValue * 10, Bank.Instance.Gold);
			Assert.Equal("10", RewardManager.GetReward(frozen).Value);
		}

		[Fact]
		public void ItemRewardsBuyTheItemAndEquipIt()
		{
			Game.New();
			var items = Game.Get<ItemManager>();
			var weapons = Game.Data.Items.Keys.Single();
			// The random item reward is expected to pick the category's second item.
			var golden = items.GetCategory(weapons)[1];
			Assert.False(RandomItemReward.HasItems(weapons, 3));
			// The 10 premium is exactly what the chosen item costs; it is all spent after
			// collection.
			Bank.Instance.addPremium((ProtectedInt)10);

			var random = Register(d => new RandomItemReward(d, weapons, 1));
			var again = Register(d => new RandomItemReward(d, weapons, 1));
			Assert.Same(golden.Definition, ((RandomItemReward)RewardManager.GetReward(random)).ChosenDefinition);
			RewardManager.CollectReward(random, false);
			RewardManager.CollectReward(again, false);
			// Collected with false, the item is only equipped once the reward is enabled.
			// Afterwards, the check for one more item in the category reports false.
			RewardManager.GetReward(random).SetEnabled(true);
			Assert.True(golden.State.Equiped);
			Assert.Equal(0, Bank.Instance.Premium);
			Assert.False(RandomItemReward.HasItems(weapons, 1));

			var sword = Register(d => new PurchaseItemReward(d, Game.Data.Items[weapons][0]));
			RewardManager.CollectReward(sword, false);
			RewardManager.GetReward(sword).SetEnabled(true);
			// The purchase reward's item 0 becomes the equipped weapon, in place of the random
			// pick.
			Assert.Same(items.GetCategory(weapons)[0], items.GetEquippedItems()[weapons]);
		}

		[Fact]
		public void RewardCollectsOnceUnlessMultiCollection()
		{
			Game.New();
			var once = Register(d => new GoldReward(d, 10, null));
			var many = Register(d => new GoldReward(d, 10, null), new RewardData(true));

			RewardManager.CollectReward(once, false, CollectionType.NONE);
			// A single-use reward throws on a second collection. The reward built with
			// RewardData(true) collects repeatedly: 10 + 10 + 10 = 30.
			Assert.Throws<Exception>(() => RewardManager.CollectReward(once, false, CollectionType.NONE));
			RewardManager.CollectReward(many, false, CollectionType.NONE);
			RewardManager.CollectReward(many, false, CollectionType.NONE);

			Assert.Equal((BigInteger)30, Bank.Instance.Gold);
		}

		[Fact]
		public void ItemAndRelativeRewardsWorkAfterReload()
		{
			var game = Game.New();
			var weapons = Game.Data.Items.Keys.Single();
			var random = Register(d => new RandomItemReward(d, weapons, 1));
			var relative = Register(d => new RelativeGoldReward(d, 10f, null));
			var frozen = Register(d => new RelativeGoldReward(d, 10f, null));
			RewardManager.FreezeReward(frozen);

			// Reloaded from the save 10 seconds later, the rewards keep their ids and behaviour,
			// and the frozen one still shows "10".
			game = Game.New(game.Save(), now: Game.Now.AddSeconds(10));
			Bank.Instance.addPremium((ProtectedInt)10);
			RewardManager.CollectReward(random);
			game.LevelManager.State.MaxLevel = new StandardLevel(30);
			game.LevelManager.StartDungeon(1);
			RewardManager.CollectReward(relative, true, CollectionType.NONE);

			Assert.True(Game.Get<ItemManager>().GetCategory(weapons)[1].State.Purchased);
			Assert.Equal(game.LevelManager.MaxLevel.GoldValue * 10, Bank.Instance.Gold);
			Assert.Equal("10", RewardManager.GetReward(frozen).Value);
		}
	}
}
