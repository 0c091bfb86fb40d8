/// <summary>
/// Three unit owner sides: Player, Unit and Enemy, numbered 0 to 2.
/// </summary>
public enum UnitOwner
	{
	Player, Unit, Enemy
	}
