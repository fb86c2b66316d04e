/*
 * Saved data for one hero: unlock state, level, life and timing fields, and per-attribute states.
 * Default gives a level-0 living hero without an attribute array, which HeroManager then supplies.
 * Prestige resets the hero to that baseline and relocks each attribute while keeping the array.
 */
using System;
using Oxford;
using Oxford.Heros.Attributes;
using Oxford.GameMath;
using Oxford.Util.LitJson;

namespace Oxford.Heros
{
	public class HeroState
	{
		private int evolutionCount;

		public bool Unlocked { get; internal set; }
		public int Level { get; internal set; }
		public bool Alive { get; internal set; }
		public float Time { get; internal set; }
		internal int EvolutionCount { set { evolutionCount = value; } }
		public int NextAttributeIndex { get; internal set; }
		public DateTime RespawnTime { get; internal set; }
		public DateTime DeathTime { get; internal set; }
		public HeroAttributeState[] AttributeStates { get; internal set; }
	
		public void Prestige()
		{
			Level = 0;
			Alive = true;
			Unlocked = false;
			Time = 0;
			EvolutionCount = 0;
			NextAttributeIndex = 0;
			RespawnTime = DateTime.MinValue;
			DeathTime = DateTime.MinValue;
			// Requires AttributeStates to be set, which Default alone does not do.
			for(var i = 0; i < AttributeStates.Length; i++)
			{
				AttributeStates[i].Unlocked = false;
			}
		}

		public static HeroState Default
		{
			get
			{
				return new HeroState()
				{
					Level = 0,
					Alive = true,
				};
			}
		}
	}
}
