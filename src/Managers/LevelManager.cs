using System;
using Oxford.GameMath;
using Oxford.Levels;
using Oxford.Levels.Dungeons;
using Oxford.Management;
using Oxford.Util;

namespace Oxford.Managers
{
	public class LevelManagerState : ManagerState
	{
		public Level CurrentLevel;
		public Level MaxLevel;

		internal override void InitialSetup()
		{
			CurrentLevel = new StandardLevel(1);
			MaxLevel = CurrentLevel;
		}
	}

	/// <summary>
	/// The level being played and the highest standard level reached.
	/// </summary>
	public class LevelManager : Manager<LevelManagerState, IManagerData>
	{
		public static readonly DockyardEvent<Level> m_level_changed = new DockyardEvent<Level>();

		public Level CurrentLevel { get { return State.CurrentLevel; } }

		public Level MaxLevel { get { return State.MaxLevel; } }

		/// <summary>
		/// A save holds the two levels as two objects; a standard current level is MaxLevel itself.
		/// </summary>
		protected override void Start()
		{
			if(CurrentLevel.LevelType == LevelType.STANDARD)
			{
				State.CurrentLevel = MaxLevel;
			}
		}

		public static void Log(string label, BigInteger value)
		{
			Console.WriteLine("(OX) " + label + ": " + value);
		}

		/// <summary>
		/// Called when an enemy dies. After the last stage a dungeon goes back to MaxLevel and a
		/// standard level moves on to the next, which becomes MaxLevel.
		/// </summary>
		public void nextStage()
		{
			if(!CurrentLevel.IsLastStage)
			{
				CurrentLevel.nextStage();
				return;
			}

			var next = CurrentLevel.nextLevel();
			if(next == null)
			{
				next = MaxLevel;
			}
			else if(next.LevelType == LevelType.STANDARD)
			{
				State.MaxLevel = next;
			}
			ChangeLevel(next);
		}

		public void StartDungeon(int level_number)
		{
			ChangeLevel(new Dungeon(level_number));
		}

		internal override void Prestige()
		{
			State.MaxLevel = new StandardLevel(1);
			ChangeLevel(MaxLevel);
		}

		private void ChangeLevel(Level level)
		{
			State.CurrentLevel = level;
			m_level_changed.Fire(level);
		}

		internal override string Key { get { return "Levels"; } }
	}
}
