// Stand-in for the host's analytics service: it prints each call instead of sending it.
using System;
using Oxford.Util;

namespace Example
{
	/// <summary>
	/// The host's analytics provider; every call is printed.
	/// </summary>
	public class ConsoleAnalytics : Analytics
	{
		/// <summary>
		/// Writes one line per call in the form "(analytics) Name(a, b)", joining the arguments
		/// with a comma and a space in the order given. For example, Print("BossFailed", 2, 40)
		/// prints "(analytics) BossFailed(2, 40)", and a call with no arguments prints empty
		/// parentheses.
		/// </summary>
		private static void Print(string name, params object[] args)
		{
			// String.Join turns each argument into text with ToString, so a BubbleAction or any
			// other object prints as its own ToString renders it.
			Console.WriteLine("(analytics) " + name + "(" + String.Join(", ", args) + ")");
		}

		/// <summary>
		/// Each override passes its own name as a literal and its parameters in signature order, so
		/// the printed line reads like the call. LevelComplete(3, 12, 45) prints "(analytics)
		/// LevelComplete(3, 12, 45)". Nothing is sent or stored.
		/// </summary>
		public override void LevelComplete(int prestige, int level, int level_time) { Print("LevelComplete", prestige, level, level_time); }
		public override void PlayerPrestige(int new_prestige, int prestige_level) { Print("PlayerPrestige", new_prestige, prestige_level); }
		public override void BossFailed(int prestige, int level) { Print("BossFailed", prestige, level); }
		public override void BossQuit(int prestige, int level) { Print("BossQuit", prestige, level); }
		/// <summary>
		/// The record and unlock calls print the name string first, followed by the numbers in
		/// parameter order.
		/// </summary>
		public override void RecordAbilityLevel(string ability_name, int prestige, int max_level) { Print("RecordAbilityLevel", ability_name, prestige, max_level); }
		public override void RecordHeroLevel(string hero_name, int prestige, int max_level) { Print("RecordHeroLevel", hero_name, prestige, max_level); }
		public override void UnlockHero(string hero_name, int prestige, int level, int player_level) { Print("UnlockHero", hero_name, prestige, level, player_level); }
		public override void UnlockAbility(string ability_name, int prestige, int level, int player_level) { Print("UnlockAbility", ability_name, prestige, level, player_level); }
		public override void DungeonStart(int prestige, int dungeon_level) { Print("DungeonStart", prestige, dungeon_level); }
		public override void DungeonQuit(int prestige, int dungeon_level, int stage_quit) { Print("DungeonQuit", prestige, dungeon_level, stage_quit); }
		public override void DungeonFailed(int prestige, int dungeon_level, int stage_failed) { Print("DungeonFailed", prestige, dungeon_level, stage_failed); }
		public override void DungeonComplete(int prestige, int dungeon_level) { Print("DungeonComplete", prestige, dungeon_level); }
		public override void IAPSpendPremium(string item_id, string item_type, int cost) { Print("IAPSpendPremium", item_id, item_type, cost); }
		/// <summary>
		/// The six quest calls share one shape: group ID, trigger type, prestige and max level.
		/// Only the printed name tells them apart in the output.
		/// </summary>
		public override void QuestAccepted(string group_id, string trigger_type, int prestige, int max_level) { Print("QuestAccepted", group_id, trigger_type, prestige, max_level); }
		public override void QuestCompleted(string group_id, string trigger_type, int prestige, int max_level) { Print("QuestCompleted", group_id, trigger_type, prestige, max_level); }
		public override void QuestFailed(string group_id, string trigger_type, int prestige, int max_level) { Print("QuestFailed", group_id, trigger_type, prestige, max_level); }
		public override void QuestCanceled(string group_id, string trigger_type, int prestige, int max_level) { Print("QuestCanceled", group_id, trigger_type, prestige, max_level); }
		public override void QuestDiscarded(string group_id, string trigger_type, int prestige, int max_level) { Print("QuestDiscarded", group_id, trigger_type, prestige, max_level); }
		public override void QuestRemoved(string group_id, string trigger_type, int prestige, int max_level) { Print("QuestRemoved", group_id, trigger_type, prestige, max_level); }
		/// <summary>
		/// This is the only call whose second argument is not a number or string; action is printed
		/// through its ToString.
		/// </summary>
		public override void BubbleEvent(string bubble_name, BubbleAction action) { Print("BubbleEvent", bubble_name, action); }
	}
}
