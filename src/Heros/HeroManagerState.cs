/*
 * Holds the saved hero-manager data: per-hero states in definition order, the update speed
 * multiplier and the offline death debt. InitialSetup sets these to an empty list, 1 and 0.
 */
using System.Collections.Generic;
using Oxford.Management;
using Oxford.Util.LitJson;

namespace Oxford.Heros
{
	public class HeroManagerState : ManagerState
	{
		[SerializeField]
		internal List<HeroState> Heros { get; private set; }

		[SerializeField]
		internal float Speed { get; set; }

		[SerializeField]
		internal int DeathDebt { get; set; }

		internal override void InitialSetup()
		{
			Heros = new List<HeroState>();
			Speed = 1;
			DeathDebt = 0;
		}
	}
}
