using System;
using System.Diagnostics;
using System.IO;
using Oxford.Heros;
using Oxford.Management;
using Oxford.Managers;
using Oxford.Timing;
using Oxford.Util;

namespace Example
{
	/// <summary>
	/// A small host: loads the save file given, plays a minute and writes the save back.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			string path = args.Length > 0 ? args[0] : "save.txt";

			Analytics.RegisterAnalyticsProvider<ConsoleAnalytics>();
			HostData.SetRegistry();
			var data = HostData.Make();
			var clock = Stopwatch.StartNew();
			Time.Init(DateTime.UtcNow, 0);
			var game = new GameManager(new[] { data }, File.Exists(path) ? File.ReadAllText(path) : null);
			Print("Loaded", game);

			var heroes = ManagerPack.GetManager<HeroManager>();
			var knight = data.Definitions[0];
			if(!heroes.GetHero(knight).IsUnlocked)
			{
				heroes.unlockHero(knight);
			}
			heroes.levelHero(knight, 5);

			// Each update plays one second of the game; server time follows the real clock.
			for(int second = 1; second <= 60; second++)
			{
				game.Update(1f, (float)clock.Elapsed.TotalSeconds);
			}
			Print("After 60 s", game);

			File.WriteAllText(path, game.Save());
		}

		private static void Print(string label, GameManager game)
		{
			Console.WriteLine(label + ": level " + game.LevelManager.CurrentLevel.LevelNumber
				+ ", stage " + game.LevelManager.CurrentLevel.CurrentStage
				+ ", gold " + Bank.Instance.Gold.ToReadable() + ", hero DPS " + HeroManager.HeroDPS.ToReadable());
		}
	}
}
