using System.Collections.Generic;

namespace Oxford.Util
{
	/// <summary>
	/// A list of values for each key; a missing key reads as an empty list that is not stored.
	/// </summary>
	public class Listionary<TKey, TValue> : Dictionary<TKey, List<TValue>>
	{
		public new List<TValue> this[TKey key]
		{
			get
			{
				List<TValue> list;
				return TryGetValue(key, out list) ? list : new List<TValue>();
			}
			set
			{
				base[key] = value;
			}
		}

		public void Add(TKey key, TValue value)
		{
			List<TValue> list;
			if(!TryGetValue(key, out list))
			{
				list = new List<TValue>();
				base.Add(key, list);
			}
			list.Add(value);
		}
	}
}
