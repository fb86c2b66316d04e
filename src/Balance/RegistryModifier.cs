/*
 * Holds a registry key and a fractional change, and turns them into a multiplier on that key's
 * value.
 */
using System;
using System.Globalization;
using Oxford.Util.LitJson;

namespace Oxford.Balance
{
	/// <summary>
	/// A change to one registry value, as an item gives it: +0.1 is +10 %.
	/// </summary>
	public class RegistryModifier
	{
		[SerializeField] private string key;
		[SerializeField] private double change;

		public RegistryModifier(string key, double change, string readableName)
		{
			this.key = key;
			this.change = change;
			ReadableName = readableName;
		}

		public string ReadableName { get; private set; }

		public bool IsEmpty { get { return String.IsNullOrEmpty(key); } }

		public GenericDynamicValue LoadValue()
		{
			return Registry.GetValue(key);
		}

		/// <summary>
		/// Adds 1 + change as a multiplier on the key's value, so 0.1 multiplies by 1.1. Keep the
		/// returned modifier to pass to RemoveModifier later.
		/// </summary>
		public RegistryValueModifier Apply()
		{
			var modifier = new RegistryValueModifier(1 + change);
			LoadValue().AddModifier(modifier);
			return modifier;
		}

		/// <summary>
		/// E.g. 0.1 gives "+10%".
		/// </summary>
		public string ReadableChange()
		{
			// The second format section handles negatives, so -0.25 gives "-25%"; zero falls under
			// the first section and gives "+0%".
			return (change * 100).ToString("+0;-0", CultureInfo.InvariantCulture) + "%";
		}
	}
}
