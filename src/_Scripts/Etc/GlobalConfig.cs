/*
 * Holds fixed GameObject names and one feature flag as constants and read-only arrays.
 */
using UnityEngine;

public class GlobalConfig {
    public const string GAMEOBJ_MANAGER = "Manager";
    public const string GAMEOBJ_CONFIG = "Configuration";
    public const string GAMEOBJ_GAMECORE = "GameCore";
    public const string GAMEOBJ_INGAMEPANEL = "InGamePanel";
    public const string GAMEOBJ_USERPROFILE = "UserProfile";
    
    public const string GAMEOBJ_BACKGROUND = "StageBG";
    public const string GAMEOBJ_BACKGROUND_PVP = "StageBGPVP";

    public const string GAMEOBJ_PROGRESSBAR = "ProgressBar";
    public const string GAMEOBJ_POPUPROOT = "PopupRoot";
    public const string GAMEOBJ_AUTOHEROCONTROL = "AutoHeroControl";

    /// <summary>
    /// Each control array holds three name variants in the same order: a base name, then the same
    /// name prefixed r_, then t_.
    /// </summary>
    public static readonly string[] GAMEOBJ_MOVECONTROL = { "MovementControl", "r_MovementControl", "t_MovementControl" };
    public static readonly string[] GAMEOBJ_SKILLCONTROL = { "SkillControl", "r_SkillControl", "t_SkillControl" };
    public static readonly string[] GAMEOBJ_SUMMONCONTROL = { "SummonControl", "r_SummonControl", "t_SummonControl" };
    public static readonly string[] GAMEOBJ_MP_BUTTON = { "MPButton", "r_MPButton", "t_MPButton" };
    public static readonly string[] GAMEOBJ_SLOT_ITEM = { "SlotItem", "r_SlotItem", "t_SlotItem" };

    /// <summary>
    /// Because this is a const, its false value is compiled into every reader, and changing it
    /// requires recompiling those readers.
    /// </summary>
    public const bool ENABLE_AUTO_HERO = false;

}
