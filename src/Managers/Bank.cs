using NordeVex.Encryption;
using Oxford.GameMath;
using Oxford.Management;

namespace Oxford.Managers
{
	public class BankState : ManagerState
	{
		public BigInteger gold;
		public int premium;
		public BigInteger alternate;

		internal override void InitialSetup()
		{
			gold = 0;
			premium = 0;
			alternate = 0;
		}
	}

	/// <summary>
	/// The player's gold, premium gems and alternate currency (shards).
	/// </summary>
	public class Bank : ManagerSingleton<BankState, Bank>
	{
		public BigInteger Gold { get { return State.gold; } }
		public int Premium { get { return State.premium; } }
		public BigInteger Alternate { get { return State.alternate; } }

		public void addGold(BigInteger amount)
		{
			State.gold += amount;
		}

		public void addPremium(ProtectedInt amount)
		{
			State.premium += amount;
		}

		public void addAlternate(BigInteger amount)
		{
			State.alternate += amount;
		}

		public void spendPremium(int amount)
		{
			State.premium -= amount;
		}

		/// <summary>
		/// Only gold is lost; gems and shards are kept.
		/// </summary>
		internal override void Prestige()
		{
			State.gold = 0;
		}

		internal override string Key { get { return "Bank"; } }
	}
}
