namespace Oxford.Statistics
{
	/// <summary>
	/// The statistics that are counted.
	/// </summary>
	public enum Statistic
	{
		QUESTS_FINISHED,
		ENEMIES_KILLED
	}
}
