/// <summary>
/// Fifteen scenes, numbered implicitly from Title at 0 to SelectLevel at 14.
/// </summary>
public enum Scene
    { Title, MapSelection, UserProfile, UpgradeMenu, SelectionMenu ,
      PlayGame, Loading, Tutorial, OP_Hero1, OP_Hero2, OP_Hero3,
      Lobby, Ending, Option, SelectLevel }
