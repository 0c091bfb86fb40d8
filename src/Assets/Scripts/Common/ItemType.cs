/// <summary>
/// Five item categories, ending with AllItemType as the catch-all value.
/// </summary>
public enum ItemType
	{ 
	Basic, Currency, InGame, BeforeGame, AllItemType
	}
