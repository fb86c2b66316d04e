using System;
using System.Collections.Generic;
using System.Linq;
using Oxford.Util;

namespace Oxford.Balance
{
	/// <summary>
	/// The untyped side of a registry value: the modifiers applied to it.
	/// </summary>
	public abstract class GenericDynamicValue
	{
		protected readonly List<RegistryValueModifier> modifiers = new List<RegistryValueModifier>();

		internal void AddModifier(RegistryValueModifier modifier)
		{
			modifiers.Add(modifier);
			Changed();
		}

		public void RemoveModifier(RegistryValueModifier modifier)
		{
			modifiers.Remove(modifier);
			Changed();
		}

		protected abstract void Changed();
	}

	/// <summary>
	/// A registry value: its base times every applied modifier; ints are rounded.
	/// </summary>
	public class DynamicValue<T> : GenericDynamicValue
	{
		private T baseValue;

		public DynamicValue()
		{
			OnValueChange = new DockyardEvent<T>();
		}

		public DockyardEvent<T> OnValueChange { get; private set; }

		/// <summary>
		/// Modifiers apply to int, float and double values; other types keep their base.
		/// </summary>
		public T Value
		{
			get
			{
				double factor = modifiers.Aggregate(1.0, (product, m) => product * m.Multiplier);
				object value = baseValue;
				if(value is int)
				{
					value = (int)Math.Round((int)value * factor);
				}
				else if(value is float)
				{
					value = (float)((float)value * factor);
				}
				else if(value is double)
				{
					value = (double)value * factor;
				}
				return (T)value;
			}
		}

		internal void SetBase(T value)
		{
			baseValue = value;
			Changed();
		}

		protected override void Changed()
		{
			OnValueChange.Fire(Value);
		}

		public static implicit operator T(DynamicValue<T> value)
		{
			return value.Value;
		}
	}

	/// <summary>
	/// One multiplier applied to a registry value.
	/// </summary>
	public class RegistryValueModifier
	{
		internal RegistryValueModifier(double multiplier)
		{
			Multiplier = multiplier;
		}

		internal double Multiplier { get; private set; }
	}
}
