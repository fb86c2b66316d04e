/*
 * One statistic's running total, starting at 0, with a change event. The event is not serialized:
 * Construct recreates it, and the constructor calls it so new entries have one too. Fire checks
 * for a missing event before passing on the current value.
 */
using Oxford.GameMath;
using Oxford.Util;
using Oxford.Util.LitJson;

namespace Oxford.Statistics
{
	internal class StatisticEntry : Constructible
	{
		[SerializeField] internal BigInteger Value { get; set; }

		internal DockyardEvent<BigInteger> OnChange;

		internal StatisticEntry()
		{
			Value = 0;
			Construct();
		}

		public void Construct()
		{
			OnChange = new DockyardEvent<BigInteger>();
		}

		internal void Fire()
		{
			if(OnChange != null)
				OnChange.Fire(Value);
		}

		public override string ToString()
		{
		    return Value.ToString();
		}
	}
}
