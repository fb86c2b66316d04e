using Oxford.Enemies;
using Oxford.GameMath;
using Oxford.Management;
using Oxford.Statistics;

namespace Oxford.Managers
{
	public class EnemyManagerState : ManagerState
	{
		internal override void InitialSetup()
		{
		}
	}

	/// <summary>
	/// Brings on the current level's enemies one at a time and pays for each kill.
	/// </summary>
	public class EnemyManager : ManagerSingleton<EnemyManagerState, EnemyManager>
	{
		/// <summary>
		/// While true no new enemy appears.
		/// </summary>
		public static bool PauseTime { get; set; }

		public static bool EnemyExists { get { return Instance != null && Instance.CurrentEnemy != null; } }

		internal Enemy CurrentEnemy { get; private set; }

		/// <summary>
		/// A new level drops the enemy of the old one.
		/// </summary>
		protected override void Start()
		{
			LevelManager.m_level_changed.StrippedEvent += () => CurrentEnemy = null;
		}

		internal override void Update()
		{
			if(CurrentEnemy == null && !PauseTime)
			{
				CurrentEnemy = ManagerPack.GetManager<LevelManager>().CurrentLevel.buildEnemy(false);
			}
		}

		/// <summary>
		/// A kill pays the enemy's gold, counts ENEMIES_KILLED and moves the stage on.
		/// </summary>
		internal void DamageEnemy(BigInteger damage)
		{
			var enemy = CurrentEnemy;
			enemy.Health -= damage;
			if(enemy.Health > 0)
			{
				return;
			}
			Bank.Instance.addGold(enemy.Gold);
			StatisticsManager.AddToStatistic(Statistic.ENEMIES_KILLED, 1);
			CurrentEnemy = null;
			ManagerPack.GetManager<LevelManager>().nextStage();
		}

		internal override string Key { get { return "Enemies"; } }
	}
}
