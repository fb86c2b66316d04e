using System;
using System.Collections.Generic;
using System.Linq;
using Oxford.Managers;

namespace Oxford.Util.Extensions
{
	/// <summary>
	/// Random picks through the game's one random source.
	/// </summary>
	public static class RandomExtensions
	{
		/// <summary>
		/// Each element's chance is its weight over the sum of all weights.
		/// </summary>
		public static T RandomByWeight<T>(this IEnumerable<T> source, Func<T, float> weight)
		{
			var elements = source.ToList();
			var roll = GameManager.Random.NextDouble() * elements.Sum(weight);
			foreach(var element in elements)
			{
				roll -= weight(element);
				if(roll < 0)
				{
					return element;
				}
			}
			return elements.Last();
		}
	}
}
