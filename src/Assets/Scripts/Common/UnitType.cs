/// <summary>
/// Nine unit kinds, ending with AllUnitType as the catch-all value.
/// </summary>
public enum UnitType
	{
	Base, Hero, SummonHero, SummonUnit, EnvUnit, ItemSummon, EnemyUnit, Boss, AllUnitType
	}
