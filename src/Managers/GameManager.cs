using System.Collections.Generic;
using Oxford.Management;
using Oxford.Timing;
using Oxford.Util;

namespace Oxford.Managers
{
	/// <summary>
	/// The start: loads every manager from the host's data and a save, then runs them each frame.
	/// </summary>
	public class GameManager
	{
		public static GameManager Instance { get; private set; }

		/// <summary>
		/// Fired by Save before the states are written.
		/// </summary>
		public static readonly DockyardEvent m_game_save = new DockyardEvent();

		public static readonly System.Random Random = new System.Random();

		/// <summary>
		/// A null save starts a new game.
		/// </summary>
		public GameManager(IEnumerable<IManagerData> data, string save)
		{
			Instance = this;
			ManagerPack.Load(data, save == null ? null : Compression.Extract(save));
		}

		public PlayerManager PlayerManager { get { return ManagerPack.GetManager<PlayerManager>(); } }

		public LevelManager LevelManager { get { return ManagerPack.GetManager<LevelManager>(); } }

		public void Update(float delta_time, float real_time)
		{
			Time.Update(delta_time, real_time);
			ManagerPack.Update();
		}

		public string Save()
		{
			m_game_save.Fire();
			return Compression.Compress(ManagerPack.Save());
		}

		public void Prestige()
		{
			ManagerPack.Prestige();
		}
	}
}
