using System.Collections.Generic;

namespace Oxford.Balance
{
	/// <summary>
	/// The balance values by key; each key has one value object for the life of the process.
	/// </summary>
	public static class Registry
	{
		private static readonly Dictionary<string, GenericDynamicValue> values = new Dictionary<string, GenericDynamicValue>();

		public static DynamicValue<T> GetValue<T>(string key)
		{
			GenericDynamicValue value;
			if(!values.TryGetValue(key, out value))
			{
				value = new DynamicValue<T>();
				values.Add(key, value);
			}
			return (DynamicValue<T>)value;
		}

		/// <summary>
		/// The value of a key that has already been set or read.
		/// </summary>
		internal static GenericDynamicValue GetValue(string key)
		{
			return values[key];
		}

		public static void SetValue<T>(string key, T value)
		{
			GetValue<T>(key).SetBase(value);
		}
	}
}
