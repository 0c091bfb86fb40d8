/// <summary>
/// Collects sprite and image key strings as constants, grouped by screen area: currency and popup
/// icons, item icons, result-screen art, status icons and popcorn icons. Every member is a
/// compile-time string, so each key must match the stored image name exactly.
/// </summary>
public class SpriteName {

    // Key
    public const string KEY_IMAGE_COINS = "icon_money";
    public const string KEY_IMAGE_GEMS = "icon_gems";
    public const string POPUP_ICON_WARNING = "icon_caution";
    /// <summary>
    /// Holds the same string as POPUP_ICON_WARNING, so both constants name one image.
    /// </summary>
    public const string POPUP_ICON_CONGRATS = "icon_caution";
    public const string POPUP_ICON_LOADING = "icon_loading";

    // Item
    public const string KEY_IMAGE_ICON_LOCK = "icon_lock";
    public const string KEY_IMAGE_ICON_EMPTY = "icon_empty";
    public const string KEY_IMAGE_ICON_ATK = "icon_ATK";
    public const string KEY_IMAGE_ICON_HEAL = "icon_Heal";

    // Result
    public const string KEY_CD_WIN_BG = "VictoryBG";
    public const string KEY_CD_LOSE_BG = "LoseBG";
    public const string KEY_CD_RESULT_FRAME = "ResuktFrame";
    public const string KEY_IMAGE_WIN_BG = "gra_victory";
    public const string KEY_IMAGE_LOSE_BG = "gra_lose";
    public const string KEY_IMAGE_STAMP = "gra_victory_stamp";
    public const string KEY_IMAGE_BANDAGE = "deco_band";
    public const string KEY_IMAGE_WIN_BOARD = "WinBoard";
    public const string KEY_IMAGE_LOSE_BOARD = "LoseBoard";
    /// <summary>
    /// The value contains a space followed by a trailing 1, and a lookup must match both exactly.
    /// </summary>
    public const string KEY_IMAGE_WIN_CHAR = "Win_chara_garfield 1";
    public const string KEY_IMAGE_LOSE_CHAR = "Lose_chara_garfield";

    // Status
    public const string KEY_IMAGE_ICON_CI23 = "CI_23";
    public const string KEY_IMAGE_ICON_CI25 = "CI_25";
    public const string KEY_IMAGE_ICON_FD_BASE = "friends_base_icon";
    public const string KEY_IMAGE_ICON_SP_BASE = "skill_base_icon";

    //Popcorn Winner
    public const string KEY_IMAGE_ICON_POPCORN_TOP = "popcorn_icon_top";
    public const string KEY_IMAGE_ICON_POPCORN_IN = "popcorn_icon_in";

}
