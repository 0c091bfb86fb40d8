/// <summary>
/// Four selection tabs: Skill, Ally, Item and PVPItem, numbered 0 to 3.
/// </summary>
public enum SelectionTab
	{
	Skill, Ally, Item, PVPItem
	}
