using System;

namespace Oxford.Util
{
	/// <summary>
	/// Failures throw AssertException, so checks stop execution and run in every build.
	/// </summary>
	public static class Assert
	{
		public static void True(bool value, string message = null)
		{
			if(!value) {
				throw new AssertException("Value was not true", message);
			}
		}

		public static void False(bool value, string message = null)
		{
			if(value) {
				throw new AssertException("Value was not false", message);
			}
		}

		public static void NotNull(object value, string message = null)
		{
			if(value == null) {
				throw new AssertException("Value was null", message);
			}
		}

		public static void Null(object value, string message = null)
		{
			if(value != null) {
				throw new AssertException("Value was not null", message);
			}
		}

		/// <summary>
		/// object.Equals treats two nulls as equal and compares boxed values by value.
		/// </summary>
		public static void Equal(object a, object b, string message = null)
		{
			if(!object.Equals(a, b)) {
				throw new AssertException("Values were not equal. " + a + " != " + b + " ", message);
			}
		}

		/// <summary>
		/// Values of different enum types are unequal even with the same number.
		/// </summary>
		public static void Equal(Enum a, Enum b, string message = null)
		{
			if(!object.Equals(a, b)) {
				throw new AssertException("Enum values were not equal. " + a + " != " + b + " ", message);
			}
		}
	}

	public class AssertException : Exception
	{
		/// <summary>
		/// A null message leaves the text ending in ": ".
		/// </summary>
		public AssertException(string type, string message) : base(type + ": " + message)
		{
		}
	}
}
