// Stand-in for NordeVex.Encryption.ProtectedInt, an outside library that cannot be had here.
// It keeps the value as a plain int; only the conversions that Oxford uses are written.
namespace NordeVex.Encryption
{
	/// <summary>
	/// An int as the game's currency code passes it around.
	/// </summary>
	public struct ProtectedInt
	{
		private readonly int value;

		private ProtectedInt(int value)
		{
			this.value = value;
		}

		public static explicit operator ProtectedInt(int value)
		{
			return new ProtectedInt(value);
		}

		public static implicit operator int(ProtectedInt protectedInt)
		{
			return protectedInt.value;
		}
	}
}
