namespace Oxford.Management
{
	/// <summary>
	/// The saved part of a manager; InitialSetup fills a state that no save holds yet.
	/// </summary>
	public abstract class ManagerState
	{
		internal abstract void InitialSetup();
	}

	/// <summary>
	/// Marker for the host's data objects; each manager's data interface extends it.
	/// </summary>
	public interface IManagerData
	{
	}
}
