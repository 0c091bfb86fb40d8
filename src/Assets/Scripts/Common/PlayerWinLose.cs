/// <summary>
/// Four match outcomes; Normal comes first as value 0, followed by Win, Draw and Lose.
/// </summary>
public enum PlayerWinLose
{
	Normal, Win, Draw, Lose
}
