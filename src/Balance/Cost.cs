using System;
using Oxford.Managers;
using Oxford.Util.LitJson;

namespace Oxford.Balance
{
	/// <summary>
	/// A price in premium currency, paid from the Bank.
	/// </summary>
	public class Cost
	{
		[SerializeField] private int premium;

		public Cost(int premium)
		{
			this.premium = premium;
		}

		public bool CanAfford { get { return Bank.Instance.Premium >= premium; } }

		public void Consume(Action onConsumed)
		{
			Bank.Instance.spendPremium(premium);
			onConsumed();
		}
	}

	/// <summary>
	/// One row of the heroes' balance table.
	/// </summary>
	public class BalanceData
	{
		public int CostMultiplier { get; set; }
	}
}
