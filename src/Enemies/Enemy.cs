using Oxford.GameMath;

namespace Oxford.Enemies
{
	/// <summary>
	/// What an enemy of a level's stage is.
	/// </summary>
	public enum EnemyType
	{
		STANDARD,
		MINI_BOSS,
		BOSS
	}

	/// <summary>
	/// An enemy whose health falls with damage and whose gold is paid when it dies.
	/// </summary>
	public class Enemy
	{
		public Enemy(BigInteger health, BigInteger gold)
		{
			Health = health;
			Gold = gold;
		}

		public BigInteger Health { get; internal set; }

		public BigInteger Gold { get; private set; }
	}
}
