using System;
using Oxford.Management;

namespace Oxford
{
	/// <summary>
	/// The host's idle gold settings: the longest time away that is paid.
	/// </summary>
	public interface IIdleGoldData : IManagerData
	{
		TimeSpan MaximumTime { get; }
	}
}
