/// <summary>
/// Three play modes, PVE, PVP and FakePVP, numbered 0 to 2.
/// </summary>
public enum GamePlayMode
{
 PVE,
 PVP,
 FakePVP,
}
