/// <summary>
/// Seven purchase categories, from Hero at 0 to Support at 6.
/// </summary>
public enum PurchaseType
	{
	Hero, Base, AutoHero, Unit, SpecialSkill, Item, Support
	}
