/// <summary>
/// Two payment currencies: Coins (value 0) and Gems (value 1).
/// </summary>
public enum BuyUnit
	{
	Coins, Gems
	}
