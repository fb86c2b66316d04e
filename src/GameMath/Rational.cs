namespace Oxford.GameMath
{
	/// <summary>
	/// A fraction, as the balance values for level health are given.
	/// </summary>
	public struct Rational
	{
		private readonly long numerator;
		private readonly long denominator;

		public Rational(long numerator, long denominator)
		{
			this.numerator = numerator;
			this.denominator = denominator;
		}

		public double ToDouble()
		{
			return (double)numerator / denominator;
		}
	}

	/// <summary>
	/// Small math helpers.
	/// </summary>
	public static class ExtraMath
	{
		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}
	}
}
