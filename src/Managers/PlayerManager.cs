/*
 * Holds the player's prestige count and tap damage level. The state is saved under the "Player"
 * key, and InitialSetup fills it only when a save lacks that key.
 */
using Oxford.Management;

namespace Oxford.Managers
{
	public class PlayerState : ManagerState
	{
		public int PrestigeCount;
		public TapDamageAttribute TapDamageAttribute;

		internal override void InitialSetup()
		{
			PrestigeCount = 0;
			TapDamageAttribute = new TapDamageAttribute { Level = 1 };
		}
	}

	/// <summary>
	/// The player's own level of tap damage.
	/// </summary>
	public class TapDamageAttribute
	{
		public int Level { get; set; }
	}

	/// <summary>
	/// The player's progress across prestiges.
	/// </summary>
	public class PlayerManager : Manager<PlayerState, IManagerData>
	{
		public int PrestigeCount { get { return State.PrestigeCount; } }

		public TapDamageAttribute TapDamageAttribute { get { return State.TapDamageAttribute; } }

		internal override void Prestige()
		{
			// Prestige leaves TapDamageAttribute as it is and only adds one to the count.
			State.PrestigeCount++;
		}

		internal override string Key { get { return "Player"; } }
	}
}
