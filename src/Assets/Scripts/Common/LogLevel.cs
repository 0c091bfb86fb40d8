/// <summary>
/// Three log levels with Default first, at value 0.
/// </summary>
public enum LogLevel
	{ 
	Default, InGame, Battle
	}
