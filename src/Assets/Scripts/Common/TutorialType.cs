/// <summary>
/// Three tutorial kinds: Upgrade, Select and InGame, numbered 0 to 2.
/// </summary>
public enum TutorialType
    {
    Upgrade, Select, InGame
    }
