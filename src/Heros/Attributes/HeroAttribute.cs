namespace Oxford.Heros.Attributes
{
	/// <summary>
	/// A bonus that a hero unlocks at a level.
	/// </summary>
	public class HeroAttribute
	{
		public int Level { get; set; }
		public float DamageBonus { get; set; }
		public float TapDamageBump { get; set; }
	}

	/// <summary>
	/// Saved state of one hero attribute.
	/// </summary>
	public struct HeroAttributeState
	{
		public bool Unlocked { get; set; }
	}
}
