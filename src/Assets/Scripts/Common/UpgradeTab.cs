/// <summary>
/// Four upgrade tabs: Hero, Ally, Support and Item, numbered 0 to 3.
/// </summary>
public enum UpgradeTab
	{
	Hero, Ally, Support, Item
	}
