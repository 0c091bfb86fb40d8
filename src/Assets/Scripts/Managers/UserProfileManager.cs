/*
 * Keeps the player's profile, progress and options as string-keyed EncryptedPlayerPrefs entries;
 * per-hero entries are named heroKey + "_" + key. Most properties write a default when their entry
 * is missing and then read the stored value back. Lists are stored one entry per element under key
 * plus a two-digit index: AddListConfig appends, GetListConfig reads and ResetListConfig clears,
 * so whole-list setters reset and then append. RestoreDefaultProfile builds a hero's starting
 * state from Manager's unit, special-attack and item configurations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class UserProfileManager : MonoBehaviour
{
    #region Member
    public const string KEY_LAYOUT = "UILayout";
    public const string KEY_ITEM_INVENTORY = "ItemInventory";
    public const string KEY_SLOT_ITEM = "SlotItem";
    public const string KEY_BEFORE_GAME_ITEM = "BeforeItem";
    public const string KEY_ITEM_QTY = "ItemQty";
    public const string KEY_USED_ITEM = "UsedItem";
    public const string KEY_SELECTED_SP = "SelectedSP";
    public const string KEY_SP_SLOT_LIMIT = "SPSlotLimit";
    public const string KEY_SELECTED_HERO = "SelectedHero";
    public const string KEY_SUMMON_KEY_LIST = "SummonList";
    public const string KEY_SELECT_ARMY_LIST = "ArmySummonList";
    public const string KEY_SELECT_AUTO_HERO_LIST = "AutoHeroSummonList";
    public const string KEY_AUTO_HERO_SLOT_LIMIT = "autoHeroSlotLimit";
    public const string KEY_SUMMON_SLOT_LIMIT = "summonSlotLimit";
    public const string KEY_MP_GENERATOR_LEVEL = "mpGeneratorLevel";
    public const string KEY_LEVEL_PROGRESS = "LevelProgress";
    public const string KEY_CURRENT_DUNGEON = "CurrentDungeon";
    public const string KEY_COIN_TOTAL = "CoinTotal";
    public const string KEY_GEM_TOTAL = "GemTotal";
    public const string KEY_REALMONEY_TOTAL = "PaidMoneyTotal";
    public const string KEY_PVP_POINT = "PvpPoint";
    public const string KEY_PVP_WIN = "PvpWin";
    public const string KEY_PVP_LOSE = "PvpLose";
    public const string KEY_LASTPVPTIME = "LastPvpPointTime";
    public const string KEY_WATCHED_OPENING = "WatchedOpening";
    public const string KEY_PASSED_TUTORIAL = "PassedTutorial";
    public const string KEY_WELCOME_GIFT = "WelcomeGift";
    public const string KEY_UNLOCK_NOTE_LEVEL = "UnlockNotificationLevel";
    public const string KEY_UNLOCK_NOTE_DUNGEON = "UnlockNotificationDungeon";
    public const string KEY_SFX_VOLUME = "SFXVolume";
    public const string KEY_BGM_VOLUME = "BGMVolume";
    public const string KEY_AUTO_LOGIN = "AutoLogin";
    public const string KEY_LANGUAGE = "GameLanguage";
    public const string KEY_PENDING_REWARD = "pReward";
    public const string KEY_RECEIVED_REWARD = "rReward";
    public const string KEY_DUNGEON_UNLOCK = "DungeonUnlock";
    public const string KEY_NEW_DUNGEON = "NewDungeon";
    public const string KEY_RATING_POPUP_PERCENTAGE = "RatingPopupPercentage";
    public const string KEY_ACH_LIST = "AchList";
    public const string KEY_CACHED_COIN = "CahcedCoin";
    public const string KEY_CACHED_MSG = "CahcedMsg";
    public const string KEY_CACHED_TXT_MSG = "CahcedTxtMsg";

    public const int MAX_SELECT_ARMY = 5;
    /// <summary>
    /// This is the number of indices ResetListConfig deletes (0 to 127); AddListConfig itself sets
    /// no cap. The "00" format pads only below 10, so index 7 is "07" and index 100 is "100".
    /// </summary>
    private const int MAX_LIST_COUNT = 128;

    public const bool ENABLE_PVP = true;
    public const int PVP_POINT_INTERVAL = 30;
    public const int PVP_POINT_MAX = 90;
    public const int PVP_POINT_CONSUME = 30;

    /// <summary>
    /// The first-visit and first-award dates are each stored as three separate int entries: year,
    /// month and day.
    /// </summary>
    private const string FirstVisitYearKey = "FirstVisitYear";
    private const string FirstVisitMonthKey = "FirstVisitMonth";
    private const string FirstVisitDayKey = "FirstVisitDay";
    private const string FirstAwardYearKey = "FirstAwardYear";
    private const string FirstAwardMonthKey = "FirstAwardMonth";
    private const string FirstAwardDayKey = "FirstAwardDay";
    private const string LastAwardDayKey = "LastAwardDay";

    private string selectedHeroKey;
    private int gameLevel;
    private float pvpPoint = 0;
    private DateTime lastGetPvpPoint;
    private UserProfile userProfile;
    private int pvpWin = -1;
    private int pvpLose = -1;
    private bool receivedWelcomeGift;
    private float sfxVolume = 1f;
    private float bgmVolume = 0.5f;
    private bool autoLogin = true;
    /// <summary>
    /// A negative value means not loaded yet; RatingPopupPercentage reads storage on its first get
    /// and caches the result.
    /// </summary>
    private float ratingPopupPercentrage = -1;
    private List<string> pRewardList;
    private List<string> rRewardList;
    private GameLanguage currentLang;
    private bool watchedOpening = false;
    private bool passedTutorial;
    private bool shouldActiveTutorial = false;
    private UILayout layoutSetting;

    /// <summary>
    /// Reads 0 when nothing has been stored.
    /// </summary>
    public int CachedCoins
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt(KEY_CACHED_COIN, 0);
        }
        set
        {
            EncryptedPlayerPrefs.SetInt(KEY_CACHED_COIN, value);
        }
    }

    public String CachedMsg
    {
        get
        {
            return EncryptedPlayerPrefs.GetString(KEY_CACHED_MSG, string.Empty);
        }
        set
        {
            EncryptedPlayerPrefs.SetString(KEY_CACHED_MSG, value);
        }
    }

    public String CachedTextMsg
    {
        get
        {
            return EncryptedPlayerPrefs.GetString(KEY_CACHED_TXT_MSG, string.Empty);
        }
        set
        {
            EncryptedPlayerPrefs.SetString(KEY_CACHED_TXT_MSG, value);
        }
    }


    #region FirstVisitTime related

    /// <summary>
    /// The first read stores today's date, and later reads return that stored date. If any one of
    /// the three parts is missing, all three are overwritten with today.
    /// </summary>
    public DateTime FirstVisitTime
    {
        get
        {
            DateTime today = DateTime.Today;

            if( !EncryptedPlayerPrefs.HasKey(FirstVisitYearKey)
            || !EncryptedPlayerPrefs.HasKey(FirstVisitMonthKey)
            || !EncryptedPlayerPrefs.HasKey(FirstVisitDayKey) )
            {
                EncryptedPlayerPrefs.SetInt(FirstVisitYearKey, today.Year);
                EncryptedPlayerPrefs.SetInt(FirstVisitMonthKey, today.Month);
                EncryptedPlayerPrefs.SetInt(FirstVisitDayKey, today.Day);
            }

            return new DateTime(
                EncryptedPlayerPrefs.GetInt(FirstVisitYearKey),
                EncryptedPlayerPrefs.GetInt(FirstVisitMonthKey),
                EncryptedPlayerPrefs.GetInt(FirstVisitDayKey)
            );
        }
    }

    /// <summary>
    /// The first visit day counts as day 1, so a first visit two days before today gives 2 + 1 = 3.
    /// </summary>
    public int DayVisited
    {
        get
        {
            return( DateTime.Today - FirstVisitTime ).Days + 1;
        }
    }




    /// <summary>
    /// Until it is set, this seeds a date fifty years before today, so it reads as far in the past.
    /// The setter stores only year, month and day, dropping the time of day.
    /// </summary>
    public DateTime FirstAwardDayTime
    {
        get
        {
            DateTime today = DateTime.Today;

            if( !EncryptedPlayerPrefs.HasKey(FirstAwardYearKey)
            || !EncryptedPlayerPrefs.HasKey(FirstAwardMonthKey)
            || !EncryptedPlayerPrefs.HasKey(FirstAwardDayKey) )
            {
                DateTime longAgo = today.AddYears(-50);
                EncryptedPlayerPrefs.SetInt(FirstAwardYearKey, longAgo.Year);
                EncryptedPlayerPrefs.SetInt(FirstAwardMonthKey, longAgo.Month);
                EncryptedPlayerPrefs.SetInt(FirstAwardDayKey, longAgo.Day);
            }

            return new DateTime(
                EncryptedPlayerPrefs.GetInt(FirstAwardYearKey),
                EncryptedPlayerPrefs.GetInt(FirstAwardMonthKey),
                EncryptedPlayerPrefs.GetInt(FirstAwardDayKey)
            );
        }
        set
        {
            EncryptedPlayerPrefs.SetInt(FirstAwardYearKey, value.Year);
            EncryptedPlayerPrefs.SetInt(FirstAwardMonthKey, value.Month);
            EncryptedPlayerPrefs.SetInt(FirstAwardDayKey, value.Day);
        }
    }

    public int LastAwardDay
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt(LastAwardDayKey, 0);
        }
        set
        {
            EncryptedPlayerPrefs.SetInt(LastAwardDayKey, value);
        }
    }


    #endregion

    /// <summary>
    /// The first read stores Manager.Version, so on a fresh install it equals the running version
    /// until the setter writes another.
    /// </summary>
    public String LastVersion
    {
        get
        {
            if (!EncryptedPlayerPrefs.HasKey("appVersion"))
            {
                EncryptedPlayerPrefs.SetString("appVersion", Manager.Version);
            }
            return EncryptedPlayerPrefs.GetString("appVersion");
        }
        set
        {
            EncryptedPlayerPrefs.SetString("appVersion", value);
        }
    }

    /// <summary>
    /// Stored as int 1 or 0. A missing entry is seeded as 0, so it reads false until set to true.
    /// </summary>
    public bool ArgeePolicy
    {
        get
        {
            if (!EncryptedPlayerPrefs.HasKey("ArgeePolicy"))
            {
                    EncryptedPlayerPrefs.SetInt("ArgeePolicy", 0);
            }
            return EncryptedPlayerPrefs.GetInt("ArgeePolicy") == 1;
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("ArgeePolicy", value?1:0);
        }
    }

    public float RatingPopupPercentage
    {
        get
        {
            // Loaded once, defaulting to 1 if no entry exists; after that the cached field is
            // returned without reading storage.
            if (ratingPopupPercentrage < 0)
            {
                ratingPopupPercentrage = EncryptedPlayerPrefs.GetFloat(KEY_RATING_POPUP_PERCENTAGE, 1f);
            }
            return ratingPopupPercentrage;
        }
        set
        {
            // Writes storage only when the value actually changes.
            if(value != ratingPopupPercentrage)
            {
                ratingPopupPercentrage = value;
                EncryptedPlayerPrefs.SetFloat(KEY_RATING_POPUP_PERCENTAGE, ratingPopupPercentrage);
            }
        }
    }

    /// <summary>
    /// Unlike the other flags, this one is stored as the string "1" or "0" through
    /// AddKeyPairConfig, so it must be read with GetKeyPairConfig and not as an int.
    /// </summary>
    public bool ReceivedWelcomeGift
    {
        get
        {
            if (!EncryptedPlayerPrefs.HasKey(KEY_WELCOME_GIFT))
            {
                receivedWelcomeGift = false;
                AddKeyPairConfig(KEY_WELCOME_GIFT, "0");
            }
            else
            {
                receivedWelcomeGift = GetKeyPairConfig(KEY_WELCOME_GIFT) == "1";
            }
            return receivedWelcomeGift;
        }

        set
        {
            receivedWelcomeGift = value;
            AddKeyPairConfig(KEY_WELCOME_GIFT, receivedWelcomeGift ? "1" : "0");
        }
    }

    public List<string> PendRewardList
    {
        get
        {
            // An empty cached list counts as not loaded, so storage is read again. The returned
            // list is the cached instance; edits to it are saved only when a list is assigned back
            // through the setter.
            if (pRewardList == null || (pRewardList != null && pRewardList.Count == 0))
            {
                pRewardList = GetListConfig(KEY_PENDING_REWARD);
            }
            return pRewardList;
        }

        set
        {
            // Replaces the whole stored list by clearing the numbered entries and then appending
            // each element in order. The value must not be null, since its Count is read.
            pRewardList = value;
            ResetListConfig(KEY_PENDING_REWARD);
            for (int i = 0; i < pRewardList.Count; i++)
            {
                AddListConfig(KEY_PENDING_REWARD, pRewardList[i]);
            }
        }
    }

    /// <summary>
    /// Follows the same caching and rewrite rules as PendRewardList, under the received-reward key.
    /// </summary>
    public List<string> RecRewardList
    {
        get
        {
            if (rRewardList == null || (rRewardList != null && rRewardList.Count == 0))
            {
                rRewardList = GetListConfig(KEY_RECEIVED_REWARD);
            }
            return rRewardList;
        }

        set
        {
            rRewardList = value;
            ResetListConfig(KEY_RECEIVED_REWARD);
            for (int i = 0; i < rRewardList.Count; i++)
            {
                AddListConfig(KEY_RECEIVED_REWARD, rRewardList[i]);
            }
        }
    }

    #endregion

    #region MonoEvent

    private void Awake()
    {
        // Returns early when a language is already stored. Otherwise, reading CurrentLanguage
        // seeds English, and that name is handed to Localization.
        if (!string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString(KEY_LANGUAGE)))
        {
            return;
        }

        Debug.Log("UserProfileManager Awake DO NOT HAS KEY_LANGUAGE");

        Debug.Log("Finish locale initial");
        Localization.instance.currentLanguage = Enum.GetName(typeof(GameLanguage), CurrentLanguage);

    }

    public void Start()
    {
    }

    private void Update()
    {
        // Polls for credits and messages on every frame in which no popup is showing.
        if (!Manager.PopupManager.IsShowing)
        {
            Manager.M3Wrapper.GetCreditsAndMessages();
        }
    }

    #endregion

    public int GetGameLevel()
    {
        // A fresh profile starts at level 1.
        if (!EncryptedPlayerPrefs.HasKey("gameLevel"))
        {
            EncryptedPlayerPrefs.SetInt("gameLevel", 1);
        }
        return EncryptedPlayerPrefs.GetInt("gameLevel");
    }

    public void SetGameLevel(int gLevel)
    {
        EncryptedPlayerPrefs.SetInt("gameLevel", gLevel);
    }

    public string GetSelectedHero()
    {
        // The hero key is cached after the first lookup. With nothing stored, "Hero1" is written
        // and returned.
        if (Utils.IsEmpty(selectedHeroKey))
        {
            if (!EncryptedPlayerPrefs.HasKey(KEY_SELECTED_HERO))
            {
                selectedHeroKey = "Hero1";
                EncryptedPlayerPrefs.SetString(KEY_SELECTED_HERO, selectedHeroKey);
            }
            selectedHeroKey = EncryptedPlayerPrefs.GetString(KEY_SELECTED_HERO);
        }
        return selectedHeroKey;
    }

    public void SetSelectedHero(string hero)
    {
        selectedHeroKey = hero;
        EncryptedPlayerPrefs.SetString(KEY_SELECTED_HERO, hero);
    }

    public UserProfile GetSelectedProfile()
    {
        // Reuses the cached profile while it belongs to the selected hero; after SetSelectedHero
        // switches heroes, the next call builds a new UserProfile.
        if (userProfile != null && userProfile.HeroKey.Equals(GetSelectedHero()))
        {
            return userProfile;
        }
        userProfile = new UserProfile(this, GetSelectedHero());

        return userProfile;
    }

    /// <summary>
    /// reset profile as default value
    /// </summary>
    public void RestoreDefaultProfile(string heroKey)
    {
        // Overwrites this hero's entries one by one and leaves entries not named here, such as
        // other heroes' data, as they are. The unprefixed coin total below is the exception.
        Debug.Log("Start restore " + heroKey + " profile");

        // Marks the hero itself with "1" under heroKey_heroKey.
        AddKeyPairConfig(heroKey + "_" + heroKey, "1");

        ArmyUnitConfiguration cfg = Manager.ArmyUnitConfig;
        EnvUnitConfiguration envCfg = Manager.EnvUnitConfig;
        SpecialAttackConfiguration spCfg = Manager.SpConfig;
        ItemConfiguration itemCfg = Manager.ItemConfig;

        ResetListConfig(heroKey + "_" + KEY_SELECTED_SP);
        List<Definition> spList = spCfg.GetHeroSPList(heroKey);
        for (int i = 0; i < spList.Count; i++)
        {
            // Special attacks whose Default attribute is present and equal to "1" join the
            // selected list and get "1"; every other special attack of the hero gets "-1".
            if (spList[i].AttributeMap["Default"] != null && spList[i].GetAttributeValue("Default").Equals("1"))
            {
                AddListConfig(heroKey + "_" + KEY_SELECTED_SP, spList[i].Key);
                AddKeyPairConfig(heroKey + "_" + spList[i].Key, "1");
            }
            else
            {
                AddKeyPairConfig(heroKey + "_" + spList[i].Key, "-1");
            }
        }

        ResetListConfig(heroKey + "_" + KEY_SELECT_AUTO_HERO_LIST);
        List<Definition> autoHeroList = cfg.GetAutoHeroList().ArrayToList();
        for (int i = 0; i < autoHeroList.Count; i++)
        {
            // Every auto hero starts at "-1", and the auto-hero selection list stays empty.
            AddKeyPairConfig(heroKey + "_" + autoHeroList[i].Key, "-1");
        }

        //initial selected army ex: Warrior1, Warrior2, Ranger1...
        ResetListConfig(heroKey + "_" + KEY_SELECT_ARMY_LIST);

        ResetListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST);
        List<Definition> armyList = cfg.GetSummonableUnitList().ArrayToList();
        armyList.AddRange(envCfg.EnvUnitList.ArrayToList());
        for (int i = 0; i < armyList.Count; i++)
        {
            // Summonable and environment units get "1" when unlockLevel parses to 1 or less and
            // "-1" otherwise; for example, "1" gives "1" and "3" gives "-1". A non-numeric
            // unlockLevel makes int.Parse throw.
            if (armyList[i].AttributeMap["unlockLevel"] != null && int.Parse((string)armyList[i].AttributeMap["unlockLevel"]) <= 1)
            {
                AddKeyPairConfig(heroKey + "_" + armyList[i].Key, "1");

            }
            else
            {
                AddKeyPairConfig(heroKey + "_" + armyList[i].Key, "-1");
            }
        }
        // The base unit is set to "1", and the MP generator starts at level "1".
        Definition baseDef = Manager.EnvUnitConfig.BaseDef;
        AddKeyPairConfig(heroKey + "_" + baseDef.Key, "1");
        AddKeyPairConfig(heroKey + "_" + KEY_MP_GENERATOR_LEVEL, "1");

        // Starting slot limits are one summon slot and one special-attack slot, with "-1" for the
        // auto-hero slots.
        AddKeyPairConfig(heroKey + "_" + KEY_SUMMON_SLOT_LIMIT, "1");
        AddKeyPairConfig(heroKey + "_" + KEY_AUTO_HERO_SLOT_LIMIT, "-1");
        AddKeyPairConfig(heroKey + "_" + KEY_SP_SLOT_LIMIT, "1");
        // Progress is removed rather than reset, so later GetKeyPairConfig calls for it return
        // null.
        if (GetKeyPairConfig(heroKey + "_" + KEY_LEVEL_PROGRESS) != null)
        {
            RemoveKeyPairConfig(heroKey + "_" + KEY_LEVEL_PROGRESS);
        }
        AddKeyPairConfig(heroKey + "_" + KEY_CURRENT_DUNGEON, "1");
        // This key has no hero prefix, so restoring any hero sets the shared coin total to "0".
        AddKeyPairConfig(KEY_COIN_TOTAL, "0");

        //initial slot item list
        ResetListConfig(heroKey + "_" + KEY_USED_ITEM);
        ResetListConfig(heroKey + "_" + KEY_BEFORE_GAME_ITEM);
        // Clears both slot-item lists, index 0 and index 1, before they are refilled.
        for (int i = 0; i < 2; i++)
        {
            ResetListConfig(heroKey + "_" + i + "_" + KEY_SLOT_ITEM);
        }
        //for pve
        List<Definition> tempItemList = itemCfg.GetSharedInGameItemList().ArrayToList();
        // Slot list 0 gets the shared items followed by the PVE items; slot list 1 below gets only
        // the shared items.
        tempItemList.AddRange(itemCfg.GetPVEInGameItemList().ArrayToList());
        for (int i = 0; i < tempItemList.Count; i++)
        {
            AddListConfig(heroKey + "_0_" + KEY_SLOT_ITEM, tempItemList[i].Key);
        }
        //for PVP
        tempItemList = itemCfg.GetSharedInGameItemList().ArrayToList();
        for (int i = 0; i < tempItemList.Count; i++)
        {
            AddListConfig(heroKey + "_1_" + KEY_SLOT_ITEM, tempItemList[i].Key);
        }

        //default item quantity
        tempItemList = itemCfg.GetPVPInGameItemList().ArrayToList();
        // Every PVP, PVE and shared in-game item starts with quantity "0"; an item that appears in
        // more than one of these lists is simply written again.
        tempItemList.AddRange(itemCfg.GetPVEInGameItemList().ArrayToList());
        tempItemList.AddRange(itemCfg.GetSharedInGameItemList().ArrayToList());
        for (int i = 0; i < tempItemList.Count; i++)
        {
            AddKeyPairConfig(heroKey + "_" + tempItemList[i].Key + "_" + KEY_ITEM_QTY, "0");
        }
        // Before-game items are listed in order and also start at quantity "0".
        tempItemList = itemCfg.BeforeItemList.ArrayToList();
        //before game item
        for (int i = 0; i < tempItemList.Count; i++)
        {
            AddListConfig(heroKey + "_" + KEY_BEFORE_GAME_ITEM, tempItemList[i].Key);
            AddKeyPairConfig(heroKey + "_" + tempItemList[i].Key + "_" + KEY_ITEM_QTY, "0");
        }
        //empty initial in game item
        ResetListConfig(heroKey + "_" + KEY_USED_ITEM);

        //unlock related
        AddKeyPairConfig(heroKey + "_" + KEY_UNLOCK_NOTE_LEVEL, "0");
        AddKeyPairConfig(heroKey + "_" + KEY_UNLOCK_NOTE_DUNGEON, "0");

        // Writes the in-memory option fields as they stand. These are the field initialisers
        // unless an option getter, an option setter or RestoreSetting has already run.
        SaveOptionSetting();

        //clear existing item
        ResetListConfig(heroKey + "_" + KEY_SELECT_ARMY_LIST);
        //add default select item
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");
        AddListConfig(heroKey + "_" + KEY_SUMMON_KEY_LIST, "Lock");

        // Assigning through the setter clears both the stored pending-reward list and the cached
        // one.
        PendRewardList = new List<string>();
        Debug.Log("Finish restore " + heroKey + " profile");
    }

    /// <summary>
    /// SavePVPRecord parses these two entries, so they must exist before a result is saved.
    /// </summary>
    public void RestoreGameConfig()
    {
        AddKeyPairConfig(KEY_PVP_WIN, "0");
        AddKeyPairConfig(KEY_PVP_LOSE, "0");
    }

    public List<string> loadAchievementList()
    {
        return GetListConfig(KEY_ACH_LIST);
    }

    /// <summary>
    /// Replaces the stored list with the given keys in order. The argument must not be null.
    /// </summary>
    public void SaveAchievement(List<String> achKeyList)
    {
        Debug.Log("save SaveAchievement");
        ResetListConfig(KEY_ACH_LIST);
        for (int i = 0; i < achKeyList.Count; i++)
        {
            AddListConfig(KEY_ACH_LIST, achKeyList[i]);
        }
    }

    public bool EnoughPvpPoint()
    {
        return true;
    }

    public void SavePVPRecord(PlayerWinLose winLose)
    {
        // Reads the stored count, adds one and writes it back, so "4" becomes "5". If the entry
        // was never written, int.Parse receives null and throws. Values other than Win and Lose
        // write nothing.
        if (winLose == PlayerWinLose.Win)
        {
            pvpWin = int.Parse(GetKeyPairConfig(KEY_PVP_WIN)) + 1;
            AddKeyPairConfig(KEY_PVP_WIN, pvpWin.ToString());
        }
        else if (winLose == PlayerWinLose.Lose)
        {
            pvpLose = int.Parse(GetKeyPairConfig(KEY_PVP_LOSE)) + 1;
            AddKeyPairConfig(KEY_PVP_LOSE, pvpLose.ToString());
        }
    }

    #region Setting

    public float SoundEffectVolume
    {
        get
        {
            // A missing entry is seeded with 1. Every get then re-reads storage and refreshes the
            // cached field.
            if (!EncryptedPlayerPrefs.HasKey(KEY_SFX_VOLUME))
            {
                sfxVolume = 1f;
                EncryptedPlayerPrefs.SetFloat(KEY_SFX_VOLUME, sfxVolume);
            }
            sfxVolume = EncryptedPlayerPrefs.GetFloat(KEY_SFX_VOLUME);
            return sfxVolume;
        }
        set
        {
            sfxVolume = value;
            EncryptedPlayerPrefs.SetFloat(KEY_SFX_VOLUME, sfxVolume);
        }
    }

    public float BackgroundMusicVolume
    {
        get
        {
            // Follows the same pattern, with a default of 0.5.
            if (!EncryptedPlayerPrefs.HasKey(KEY_BGM_VOLUME))
            {
                bgmVolume = 0.5f;
                EncryptedPlayerPrefs.SetFloat(KEY_BGM_VOLUME, bgmVolume);
            }
            bgmVolume = EncryptedPlayerPrefs.GetFloat(KEY_BGM_VOLUME);
            return bgmVolume;
        }
        set
        {
            bgmVolume = value;
            EncryptedPlayerPrefs.SetFloat(KEY_BGM_VOLUME, bgmVolume);
        }
    }

    public bool PVPAutoLogin
    {
        get
        {
            // Stored as an int; only a stored 1 reads true, and a missing entry is seeded as true.
            if (!EncryptedPlayerPrefs.HasKey(KEY_AUTO_LOGIN))
            {
                autoLogin = true;
                EncryptedPlayerPrefs.SetInt(KEY_AUTO_LOGIN, autoLogin ? 1 : 0);
            }
            autoLogin = EncryptedPlayerPrefs.GetInt(KEY_AUTO_LOGIN) == 1f;
            return autoLogin;
        }
        set
        {
            autoLogin = value;
            EncryptedPlayerPrefs.SetInt(KEY_AUTO_LOGIN, autoLogin ? 1 : 0);
        }
    }

    public GameLanguage CurrentLanguage
    {
        get
        {
            // A missing or empty name seeds English. The stored name is parsed back with
            // Enum.Parse, which throws if it names no GameLanguage member.
            if (string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString(KEY_LANGUAGE)))
            {                
                currentLang = GameLanguage.English;
                EncryptedPlayerPrefs.SetString(KEY_LANGUAGE, System.Enum.GetName(typeof(GameLanguage), currentLang));
            }
            currentLang = (GameLanguage)Enum.Parse(typeof(GameLanguage), EncryptedPlayerPrefs.GetString(KEY_LANGUAGE));
            return currentLang;
        }
        set
        {
            currentLang = value;
            EncryptedPlayerPrefs.SetString(KEY_LANGUAGE, System.Enum.GetName(typeof(GameLanguage), currentLang));
        }
    }

    public bool ActiveTutorial
    {
        // Returns true while the tutorial has not been passed, and also sets the field. After the
        // tutorial is passed, it returns whatever was last assigned, which is false if nothing
        // was.
        get
        {
            if (isPassedTutorial)
            {
                return shouldActiveTutorial;
            }
            else
            {
                shouldActiveTutorial = true;
                return shouldActiveTutorial;
            }
        }
        set
        {
            shouldActiveTutorial = value;
        }
	}

    public bool isWatchedOpening
	{
		get
		{
			// A missing entry is seeded as false; only a stored 1 reads true.
			if (!EncryptedPlayerPrefs.HasKey(KEY_WATCHED_OPENING))
			{
                watchedOpening = false;
                EncryptedPlayerPrefs.SetInt(KEY_WATCHED_OPENING, watchedOpening ? 1 : 0);
			}
			watchedOpening = EncryptedPlayerPrefs.GetInt(KEY_WATCHED_OPENING) == 1f;
 			return watchedOpening;
		}
		set
		{
			watchedOpening = value;
			EncryptedPlayerPrefs.SetInt(KEY_WATCHED_OPENING, watchedOpening ? 1 : 0);
		}
    }

    public bool isPassedTutorial
    {
        get
        {
            // Uses the same seeding as isWatchedOpening; ActiveTutorial branches on this value.
            if (!EncryptedPlayerPrefs.HasKey(KEY_PASSED_TUTORIAL))
            {
                passedTutorial = false;
                EncryptedPlayerPrefs.SetInt(KEY_PASSED_TUTORIAL, passedTutorial ? 1 : 0);
            }
            passedTutorial = EncryptedPlayerPrefs.GetInt(KEY_PASSED_TUTORIAL) == 1f;
            return passedTutorial;
        }
        set
        {
            passedTutorial = value;
            EncryptedPlayerPrefs.SetInt(KEY_PASSED_TUTORIAL, passedTutorial ? 1 : 0);
        }
	} 

    public UILayout LayoutSetting
    {
        get
        {
            // A missing or empty name seeds PhoneLeft. Enum.Parse throws on a name that is not a
            // UILayout member.
            if (string.IsNullOrEmpty(EncryptedPlayerPrefs.GetString(KEY_LAYOUT)))
            {
                layoutSetting = UILayout.PhoneLeft;
                EncryptedPlayerPrefs.SetString(KEY_LAYOUT, System.Enum.GetName(typeof(UILayout), layoutSetting));
            }
            layoutSetting = (UILayout)Enum.Parse(typeof(UILayout), EncryptedPlayerPrefs.GetString(KEY_LAYOUT));
            return layoutSetting;
        }
        set
        {
            layoutSetting = value;
            EncryptedPlayerPrefs.SetString(KEY_LAYOUT, System.Enum.GetName(typeof(UILayout), layoutSetting));
        }
    }


    /// <summary>
    /// Resets only volumes, auto-login and layout; language and tutorial flags are untouched.
    /// </summary>
    public void RestoreSetting()
    {
        sfxVolume = 1f;
        bgmVolume = 0.5f;
        autoLogin = true;
        layoutSetting = UILayout.PhoneLeft;
        SaveOptionSetting();
    }

    public void SaveOptionSetting()
    {
        // Writes the cached fields, not the stored values, so the fields must already hold what
        // should persist.
        EncryptedPlayerPrefs.SetFloat(KEY_SFX_VOLUME, sfxVolume);
        EncryptedPlayerPrefs.SetFloat(KEY_BGM_VOLUME, bgmVolume);
        EncryptedPlayerPrefs.SetInt(KEY_AUTO_LOGIN, autoLogin ? 1 : 0);
        EncryptedPlayerPrefs.SetString(KEY_LAYOUT, System.Enum.GetName(typeof(UILayout), layoutSetting));
    }

    #endregion

    #region Manage profile config

    /// <summary>
    /// add single key and pair value config
    /// </summary>
    public void AddKeyPairConfig(string key, string value)
    {
        // Any exception from the write is logged and swallowed, so callers get no sign of failure.
        try
        {
            EncryptedPlayerPrefs.SetString(key, value);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void RemoveKeyPairConfig(string key)
    {
        try
        {
            // Failures are logged and swallowed, as in AddKeyPairConfig.
            EncryptedPlayerPrefs.DeleteKey(key);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Gets the key pair config.
    /// </summary>
    /// <returns>null means this key is not exist</returns>
    public string GetKeyPairConfig(string key)
    {
        // Checking HasKey first lets callers tell an absent entry (null) from a stored empty
        // string.
        if (!EncryptedPlayerPrefs.HasKey(key))
        {
            return null;
        }
        return EncryptedPlayerPrefs.GetString(key);
    }

    /// <summary>
    /// Gets the list config. hero key of profile
    /// </summary>
    public List<String> GetListConfig(string key)
    {
        // Reads indices 00, 01 and onward, stopping at the first missing index. With entries 00,
        // 01 and 03, only the first two are returned; a missing 00 gives an empty list.
        int i = 0;

        List<string> slotList = new List<string>();

        string optionKey = key + i.ToString("00");
        while (EncryptedPlayerPrefs.HasKey(optionKey))
        {
            slotList.Add(EncryptedPlayerPrefs.GetString(optionKey));
            i += 1;
            optionKey = key + i.ToString("00");
        }
        return slotList;
    }

    /// <summary>
    /// Adds the selected item. return list index
    /// </summary>
    public string AddListConfig(string key, string value)
    {
        // Probes from index 00 upward and writes at the first free index, which may be a gap
        // inside the list. It returns the full key used, such as key + "02" when 00 and 01 exist.
        int i = 0;
        string optionKey;
        do
        {
            optionKey = key + i.ToString("00");
            i += 1;
        } while (EncryptedPlayerPrefs.HasKey(optionKey));
        EncryptedPlayerPrefs.SetString(optionKey, value);
        return optionKey;
    }

    /// <summary>
    /// Resets the selected item list.
    /// </summary>
    public void ResetListConfig(string key)
    {
        // Deletes every index from 00 to 127 whether or not it exists, so a later AddListConfig
        // starts again at 00.
        for (int i = 0; i < MAX_LIST_COUNT; i++)
        {
            string optionKey = key + i.ToString("00");
            EncryptedPlayerPrefs.DeleteKey(optionKey);
        }
    }

    #endregion

}
