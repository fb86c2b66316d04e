using Oxford.GameMath;

namespace Oxford.Enemies.Bosses
{
	/// <summary>
	/// A boss, or a dungeon's mini boss.
	/// </summary>
	public class Boss : Enemy
	{
		public Boss(BigInteger health, BigInteger gold, bool isMiniBoss, bool isDungeon) : base(health, gold)
		{
			IsMiniBoss = isMiniBoss;
			IsDungeon = isDungeon;
		}

		public bool IsMiniBoss { get; private set; }

		public bool IsDungeon { get; private set; }
	}
}
