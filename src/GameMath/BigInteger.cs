using System.Globalization;

namespace Oxford.GameMath
{
	/// <summary>
	/// Whole number of any size for health, gold and damage; default(BigInteger) is the only one
	/// not Initialized.
	/// </summary>
	public struct BigInteger
	{
		private static readonly string[] SUFFIXES = { "", "K", "M", "B", "T" };
		private const double FLOATING_SCALE = 1e9;

		private readonly System.Numerics.BigInteger value;
		private readonly bool initialized;

		internal BigInteger(System.Numerics.BigInteger value)
		{
			this.value = value;
			initialized = true;
		}

		/// <summary>
		/// The fraction is dropped, e.g. 2.9 gives 2.
		/// </summary>
		public BigInteger(double value) : this(new System.Numerics.BigInteger(value))
		{
		}

		public double Value { get { return (double)value; } }

		public bool Initialized { get { return initialized; } }

		/// <summary>
		/// Multiplies by a fraction without going through double for the whole number, e.g. 1000
		/// times 0.15 gives 150.
		/// </summary>
		public static BigInteger MultiplyFloating(BigInteger a, double factor)
		{
			var scaled = new System.Numerics.BigInteger(factor * FLOATING_SCALE);
			return new BigInteger(a.value * scaled / new System.Numerics.BigInteger(FLOATING_SCALE));
		}

		/// <summary>
		/// Under 1000 the plain number; above it two decimals and a suffix, e.g. 1234567 gives
		/// "1.23M".
		/// </summary>
		public string ToReadable()
		{
			if(value < 1000)
			{
				return value.ToString();
			}
			int group = (int)((value.ToString().Length - 1) / 3);
			double shown = (double)value / System.Math.Pow(1000, group);
			string number = (System.Math.Floor(shown * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture);
			return group < SUFFIXES.Length ? number + SUFFIXES[group] : number + "e" + (group * 3);
		}

		public override string ToString()
		{
			return value.ToString();
		}

		public override bool Equals(object obj)
		{
			return obj is BigInteger && ((BigInteger)obj).value == value;
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public static implicit operator BigInteger(int value)
		{
			return new BigInteger(new System.Numerics.BigInteger(value));
		}

		public static BigInteger operator +(BigInteger a, BigInteger b)
		{
			return new BigInteger(a.value + b.value);
		}

		public static BigInteger operator -(BigInteger a, BigInteger b)
		{
			return new BigInteger(a.value - b.value);
		}

		public static BigInteger operator *(BigInteger a, BigInteger b)
		{
			return new BigInteger(a.value * b.value);
		}

		public static bool operator <(BigInteger a, BigInteger b)
		{
			return a.value < b.value;
		}

		public static bool operator >(BigInteger a, BigInteger b)
		{
			return a.value > b.value;
		}

		public static bool operator <=(BigInteger a, BigInteger b)
		{
			return a.value <= b.value;
		}

		public static bool operator >=(BigInteger a, BigInteger b)
		{
			return a.value >= b.value;
		}

		public static bool operator ==(BigInteger a, BigInteger b)
		{
			return a.value == b.value;
		}

		public static bool operator !=(BigInteger a, BigInteger b)
		{
			return a.value != b.value;
		}
	}
}
