/// <summary>
/// Two SetupConfig overloads return a Character built from a Definition; one also takes a level.
/// </summary>
public interface IConfiguration
{
    Character SetupConfig(Definition unitDef, Character paramChar);
    Character SetupConfig(Definition unitDef, Character paramChar, int level);
}
