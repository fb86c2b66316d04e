using System;

namespace Oxford.Util.LitJson
{
	/// <summary>
	/// Marks a non-public field or property that JsonMapper saves.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class SerializeField : Attribute
	{
	}

	/// <summary>
	/// A saved object that rebuilds what is not saved once JsonMapper has read it.
	/// </summary>
	public interface Constructible
	{
		void Construct();
	}
}
