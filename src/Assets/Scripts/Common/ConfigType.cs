/// <summary>
/// Thirteen configuration kinds, numbered implicitly from ArmyUnit 0 to StoryBoard 12.
/// </summary>
public enum ConfigType
	{
	ArmyUnit, Item, Level, EnvUnit, SpecialAttack, Game, Dungeon, Package, Tutorial, Gift, Achievement, Dialog, StoryBoard
	}
