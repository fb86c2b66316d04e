namespace Oxford.Levels
{
	/// <summary>
	/// PROGRESSING moves the stage on after a kill; NEW_ENEMY builds a normal enemy.
	/// </summary>
	public enum LevelState
	{
		PROGRESSING,
		NEW_ENEMY
	}

	public enum LevelType
	{
		STANDARD,
		DUNGEON
	}

	/// <summary>
	/// A level as its callers see it.
	/// </summary>
	public interface ILevel
	{
	}

	/// <summary>
	/// What can be done to a level.
	/// </summary>
	public interface ILevelOperations
	{
	}
}
