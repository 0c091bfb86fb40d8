/*
 * Keeps one hero's player state in memory (levels, selected units, items, dungeon progress, coins
 * and gems) and moves it to and from the UserProfileManager key-pair and list stores. Most keys
 * are built as heroKey + "_" + name, so each hero has its own set; the coin and gem totals and the
 * dungeon unlock string use keys without a hero prefix. The constructor calls LoadUserProfile,
 * which first restores defaults through ResetUserProfile and then overlays stored values onto the
 * level definitions from the Manager configurations. SaveUserProfile and the smaller Save methods
 * write the state back. Advance moves play through stages and dungeons and updates levelProgress.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserProfile {
    private const char delimiter = ',';

    public bool IsGameEnded{ get; set; }

    private GamePlayMode playMode;
    private string heroKey;
        /// <summary>
        /// LoadUserProfile removes one of these keys from allAutoHeroLevel. It picks the entry
        /// whose index equals the last digit of heroKey minus one, so heroKey "B02" removes "B02".
        /// </summary>
        private string[] SUMMON_HERO_KEY = {"B01", "B02", "B03"};
    private int heroLevel;
    private List<string> selectedSP;
    private Dictionary<string, ObjectLevelDefinition> spLevel;
    private Dictionary<string, ObjectLevelDefinition> allSupportLevel;
    private int spSlot;
    private int spSlotLimit;

    private List<string> selectedAutoHero;
    private Dictionary<string, ObjectLevelDefinition> allAutoHeroLevel;

    private Dictionary<string, ObjectLevelDefinition> allArmyLevel;
    private int autoHeroSlot;
    private int summonLimit;
    private List<string> selectedArmy;
    private List<string> selectedSummonArmy;

    private List<string> activatedItem;
    private Dictionary<string, int> beforeGameItemQty;
    /// <summary>
    /// Holds slots 0 and 1, each a list of item keys stored under heroKey_i_SlotItem;
    /// LoadUserProfile always creates both slots.
    /// </summary>
    private Dictionary<int , List<string>> slotItemKey;
    private Dictionary<string, int> inGameItemQty;

    /// <summary>
    /// Maps a dungeon id to the highest stage recorded for it and is stored as
    /// "map,stage,map,stage". It is created here, not in ResetUserProfile, because ResetUserProfile
    /// clears it in place instead of replacing it.
    /// </summary>
    private Dictionary<int, int> levelProgress = new Dictionary<int, int>();
    /// <summary>
    /// Position of play: MAP_INDEX holds the current dungeon and STAGE_INDEX the current stage
    /// within it.
    /// </summary>
    private int[] currentLevel = new int[2];
    private int newDungeon;

    private int coins;
    private int gems;

    private int unlockNoteLevel;
    private int unlockNoteDungeon;

    private int lastMapPoint;

    private int mpLevel;

    private UserProfileManager userProfileMgr;

    private const int MAP_INDEX = 0;
    private const int STAGE_INDEX = 1;

    /// <summary>
    /// heroKey and userProfileMgr must be assigned before LoadUserProfile runs, because every
    /// stored key is built from heroKey and several reads go through userProfileMgr.
    /// </summary>
    public UserProfile(UserProfileManager userProfileMgr, string heroKey) {
        this.heroKey = heroKey;
        this.userProfileMgr = userProfileMgr;

        LoadUserProfile();
    }

    public GamePlayMode GameMode {
        get { return this.playMode; }
        set { this.playMode = value; }
    }

    public string HeroKey {
        get { return this.heroKey; }
        set { this.heroKey = value; }
    }

    public int HeroLevel {
        get { return this.heroLevel; }
        set { this.heroLevel = value; }
    }

    public List<string> SelectedSP {
        get { return this.selectedSP; }
        set { this.selectedSP = value; }
    }

    public Dictionary<string, ObjectLevelDefinition> SPLevel {
        get { return this.spLevel; }
        set { this.spLevel = value; }
    }

    public Dictionary<string, ObjectLevelDefinition> AllSupportLevel {
        get { return this.allSupportLevel; }
        set { this.allSupportLevel = value; }
    }

    public int SpSlot {
        get { return this.spSlot; }
        set { this.spSlot = value; }
    }

    public int SpSlotLimit{
        get { return this.spSlotLimit; }
        set { this.spSlotLimit = value; }
    }

    public List<string> SelectedAutoHero {
        get { return this.selectedAutoHero; }
        set { this.selectedAutoHero = value; }
    }

    public Dictionary<string, ObjectLevelDefinition> AllAutoHeroLevel {
        get { return this.allAutoHeroLevel; }
        set { this.allAutoHeroLevel = value; }
    }

    public Dictionary<string, ObjectLevelDefinition> AllArmyLevel {
        get { return this.allArmyLevel; }
        set { this.allArmyLevel = value; }
    }

    public int AutoHeroSlot {
        get { return this.autoHeroSlot; }
        set { this.autoHeroSlot = value; }
    }

    public int SummonLimit {
        get { return this.summonLimit; }
        set { this.summonLimit = value;}
    }

    public List<string> SelectedArmy {
        get { return this.selectedArmy; }
        set { this.selectedArmy = value; }
    }

    public List<string> SelectedSummonArmy {
        get { return this.selectedSummonArmy; }
        set { this.selectedSummonArmy = value; }
    }

    public List<string> ActivatedItem {
        get { return this.activatedItem; }
        set { this.activatedItem = value; }
    }

    public Dictionary<string, int> BeforeGameItemQty {
        get { return this.beforeGameItemQty; }
        set { this.beforeGameItemQty = value; }
    }

    public Dictionary<int , List<string>> SlotItemKey {
        get { return this.slotItemKey; }
        set { this.slotItemKey = value; }
    }

    public Dictionary<string, int> InGameItemQty {
        get { return this.inGameItemQty; }
        set { this.inGameItemQty = value; }
    }

    public Dictionary<int, int> LevelProgress {
        get { return this.levelProgress; }
        set { this.levelProgress = value; }
    }

    public int CurrentDungeon {
        get { return this.currentLevel[MAP_INDEX]; }
        set {
            Debug.Log ("set CurrentDungeon" + value);
            this.currentLevel[MAP_INDEX] = value; }
    }

    public int CurrentStage {
        get { return this.currentLevel[STAGE_INDEX]; }
        set { this.currentLevel[STAGE_INDEX] = value; }
    }

    public int Coins {
        get { return this.coins; }
        set { this.coins = value; }
    }

    public int Gems {
        get { return this.gems; }
        set { this.gems = value; }
    }

    public int UnlockNotificationLevel {
        get { return this.unlockNoteLevel; }
        set { this.unlockNoteLevel = value; }
    }

    public int UnlockNotificationDungeon {
        get { return this.unlockNoteDungeon; }
        set { this.unlockNoteDungeon = value; }
    }

    public int LastMapPoint {
        get { return this.lastMapPoint; }
        set { this.lastMapPoint = value; }
    }

    public int MPLevel {
        get { return this.mpLevel; }
        set { this.mpLevel = value; }
    }

    /// <summary>
    /// Returns false when the current dungeon has no progress entry, which also keeps the indexer
    /// below from throwing. Otherwise it returns true when the configured stage level of the
    /// furthest recorded dungeon and stage is higher than that of the current stage, or when the
    /// current dungeon's recorded progress equals 21.
    /// </summary>
    public bool IsReplay() {
        if (!LevelProgress.ContainsKey (this.CurrentDungeon)) {
            return false;
        }

        return Manager.DungeonConfig.GetStageLevel (GetLastDungeon (), GetLastStage (GetLastDungeon ())) > Manager.DungeonConfig.GetStageLevel (this.CurrentDungeon, this.CurrentStage) || (LevelProgress [this.CurrentDungeon] == 21);
    }

    /// <summary>
    /// Each call moves one stage forward and raises levelProgress for the dungeon if the new stage
    /// is higher. Trace for a dungeon 2 with 10 stages, at stage 10: the stage becomes 11, so
    /// levelProgress[2] = 11. Because 11 &gt; 10, the dungeon becomes 3. If dungeon 3 exists, it is
    /// recorded as (3,1) when new and the stage resets to 1. If it does not exist, the dungeon goes
    /// back to 2, the stage is clamped to 10 and IsGameEnded is set.
    /// </summary>
    public void Advance() {
        this.currentLevel[STAGE_INDEX]++;
        Debug.Log ("Advance :" + this.currentLevel [STAGE_INDEX]);

        if (levelProgress.ContainsKey(this.currentLevel[MAP_INDEX])) {
            if (this.currentLevel[STAGE_INDEX] > levelProgress[this.currentLevel[MAP_INDEX]]) {
                levelProgress[this.currentLevel[MAP_INDEX]] = this.currentLevel[STAGE_INDEX];
            }
        } else {
            levelProgress.Add(this.currentLevel[MAP_INDEX], this.currentLevel[STAGE_INDEX]);
        }

        int stageNum = Manager.DungeonConfig.GetTotalStages (this.currentLevel [MAP_INDEX]);
        if (this.currentLevel[STAGE_INDEX] > stageNum) {
            this.currentLevel[MAP_INDEX]++;

            int mapCount = Manager.DungeonConfig.GetTotalDungeons();
            if (this.currentLevel[MAP_INDEX] > mapCount) {
                Debug.Log ("Advance IsGameEnded :" + this.currentLevel[STAGE_INDEX]); 
                this.currentLevel[MAP_INDEX]--;
                if (this.currentLevel[STAGE_INDEX] > stageNum) {
                    this.currentLevel[STAGE_INDEX] = stageNum;
                    IsGameEnded = true;
                }
            } else {
                Debug.Log ("Advance NotGameEnded:" + this.currentLevel[STAGE_INDEX]); 
                if (!levelProgress.ContainsKey(this.currentLevel[MAP_INDEX])) {
                    levelProgress.Add(this.currentLevel[MAP_INDEX], 1);
                    // Progress is only saved here when a new dungeon is first reached; other
                    // changes stay in memory until SaveLevelProgress or SaveUserProfile runs.
                    SaveLevelProgress();
                    // The NewDungeon setter persists the value, so reaching a dungeon for the
                    // first time is stored right away.
                    NewDungeon = this.currentLevel[MAP_INDEX];
                }
                this.currentLevel[STAGE_INDEX] = 1;
            }
        }
    }

    /// <summary>
    /// The setter writes heroKey_NewDungeon only when the value actually changes. LoadUserProfile
    /// assigns the backing field directly, so loading does not write the value back.
    /// </summary>
    public int NewDungeon {
        get { return this.newDungeon; }
        set { 
            if(value != this.newDungeon) {
                userProfileMgr.AddKeyPairConfig(heroKey + "_" + "NewDungeon", value.ToString());
                this.newDungeon = value;
            }
        }
    }

    /// <summary>
    /// Returns the largest dungeon id in levelProgress, or 0 when levelProgress is empty.
    /// </summary>
    public int GetLastDungeon() {
        int lastMap = 0;
        foreach (int dungeonId in levelProgress.Keys) {
            lastMap = System.Math.Max(dungeonId, lastMap);
        }
        return lastMap;
    }

    /// <summary>
    /// Throws KeyNotFoundException when the dungeon has no progress entry; callers such as IsReplay
    /// check for the key first.
    /// </summary>
    public int GetLastStage(int dungeonId) {
        return levelProgress[dungeonId];
    }

    public bool IsStageUnlocked(int dungeonId, int stageId) {
        // The && short-circuits, so levelProgress[dungeonId] is only read once IsDungeonUnlocked
        // has confirmed the key exists.
        if(IsDungeonUnlocked(dungeonId) && levelProgress[dungeonId] >= stageId) {
            return true;
        }

        return false;
    }

    public bool IsDungeonUnlocked(int dungeonId) {
        // Needs both a progress entry and a '1' at position dungeonId - 1 in the stored unlock
        // string, so dungeon 3 reads the third character. A missing entry short-circuits before
        // the string is read.
        return levelProgress.ContainsKey(dungeonId) && userProfileMgr.GetKeyPairConfig(UserProfileManager.KEY_DUNGEON_UNLOCK)[dungeonId - 1] == '1';
    }

    /// <summary>
    /// Builds one character per configured dungeon, in order from dungeon 1. A dungeon gets '1'
    /// when it has no unlockPrice attribute or its price is "0", and '0' otherwise. For example,
    /// prices of none, "0" and "500" give "110". The result is stored under a key without a hero
    /// prefix, so all heroes share it.
    /// </summary>
    public void ResetDungeonLock(){
        int mapCount = Manager.DungeonConfig.GetTotalDungeons();
        string unlock = string.Empty;
        for(int i = 0; i < mapCount; i++) {
            Definition map = Manager.DungeonConfig.getDungeonSetting(i + 1);
            if(map.AttributeMap["unlockPrice"] != null) {
                if(map.GetAttributeValue("unlockPrice") == "0") {
                    unlock += "1";
                }
                else {
                    unlock += "0";
                }
            }
            else {
                unlock += "1";
            }
        }
        Debug.Log ("UnLockDungeon AddKeyPairConfig - " + unlock);
        userProfileMgr.AddKeyPairConfig ("DungeonUnlock", unlock);
    }

    public void ReloadUserProfile() {
        LoadUserProfile();
    }

    /// <summary>
    /// Sets the defaults that LoadUserProfile keeps for any value with no stored entry: level 1,
    /// one SP slot out of a limit of 2, empty selections, zero currency, and progress (1,1) at
    /// dungeon 1, stage 1. slotItemKey and newDungeon are not touched here; LoadUserProfile assigns
    /// both.
    /// </summary>
    public void ResetUserProfile() {
        heroLevel = 1;
        selectedSP = new List<string>();
        spLevel = new Dictionary<string, ObjectLevelDefinition>();
        allSupportLevel = new Dictionary<string, ObjectLevelDefinition>();
        spSlot = 1;
        spSlotLimit = 2;

        selectedAutoHero = new List<string>();
        allAutoHeroLevel = new Dictionary<string, ObjectLevelDefinition>();
        autoHeroSlot = 0;

        selectedArmy = new List<string>();
        selectedSummonArmy = new List<string>();
        allArmyLevel = new Dictionary<string, ObjectLevelDefinition>();

        activatedItem = new List<string>();
        beforeGameItemQty = new Dictionary<string, int>();
        inGameItemQty = new Dictionary<string, int>();
        mpLevel = 0;

        coins = 0;
        gems = 0;
        levelProgress.Clear();
        levelProgress.Add(1, 1);
        currentLevel[MAP_INDEX] = 1;
        currentLevel[STAGE_INDEX] = 1;

        unlockNoteLevel = 0;
        unlockNoteDungeon = 0;
    }

    /// <summary>
    /// Calls ResetUserProfile first so that every collection exists and every value missing from
    /// storage falls back to its default. Any stored value that is not a valid integer makes
    /// int.Parse throw and stops the load partway through.
    /// </summary>
    public void LoadUserProfile() {
        Debug.Log("Start load " + heroKey + " profile");
        ResetUserProfile();
        // The hero's own level is stored under heroKey_heroKey; when nothing is stored, the reset
        // value of 1 stays.
        this.heroLevel = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + heroKey) == null ? heroLevel : int.Parse(Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + heroKey));


        selectedSP = userProfileMgr.GetListConfig(heroKey + "_" + "SelectedSP");
        spLevel = new Dictionary<string, ObjectLevelDefinition>();
        // SP levels default to level 1 when nothing is stored, unlike LoadUnitLevel, which passes
        // -1.
        List<Definition> sps = Manager.SpConfig.GetHeroSPList (heroKey);
        for (int i = 0; i < sps.Count; i++) {
            var levelInString = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + sps[i].Key);
            int level = levelInString == null ? 1 : int.Parse(levelInString);
            ObjectLevelDefinition objectLevel = Manager.SpConfig.GetSpecificLevel(sps[i].Key, level);
            spLevel.Add(sps[i].Key, objectLevel);
        }

        List<Definition> supportList = Manager.GameConfig.SupportList.ArrayToList();
        // The local variable hides the field. Its entries are copied into this.allSupportLevel,
        // which ResetUserProfile has just emptied, so Add only throws if the same key appears
        // twice.
        Dictionary<string, ObjectLevelDefinition> allSupportLevel = LoadUnitLevel(Manager.GameConfig, supportList);
        foreach(KeyValuePair<string, ObjectLevelDefinition> item in allSupportLevel) {
            this.allSupportLevel.Add(item.Key, item.Value);
        }
        // SupportList must contain SPSlotLimit, summonSlotLimit and mpGeneratorLevel, or these
        // lookups throw. When a level reports LevelNum "-1", the first entry of the definition's
        // LevelArray is used in its place, and its "size" attribute becomes the limit.
        if(this.allSupportLevel["SPSlotLimit"].LevelNum == "-1") {
            Definition definiion = Manager.GameConfig.GetDefinitionByInternalKey("SPSlotLimit");
            this.spSlotLimit = int.Parse(((ObjectLevelDefinition)definiion.LevelArray[0]).GetAttributeValue("size"));
            this.allSupportLevel["SPSlotLimit"] = (ObjectLevelDefinition)definiion.LevelArray[0];
        }
        else {
            this.spSlotLimit = int.Parse(this.allSupportLevel["SPSlotLimit"].GetAttributeValue("size"));
        }

        if(this.allSupportLevel["summonSlotLimit"].LevelNum == "-1") {
            Definition definiion = Manager.GameConfig.GetDefinitionByInternalKey("summonSlotLimit");
            this.summonLimit = int.Parse(((ObjectLevelDefinition)definiion.LevelArray[0]).GetAttributeValue("size"));
            this.allSupportLevel["summonSlotLimit"] = (ObjectLevelDefinition)definiion.LevelArray[0];
        }
        else {
            this.summonLimit = int.Parse(this.allSupportLevel["summonSlotLimit"].GetAttributeValue("size"));
        }

        // In the fallback case mpLevel is set to 1; otherwise mpLevel is the stored LevelNum
        // parsed as an integer.
        if(this.allSupportLevel["mpGeneratorLevel"].LevelNum == "-1") {
            Definition definiion = Manager.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
            this.mpLevel = 1;
            this.allSupportLevel["mpGeneratorLevel"] = (ObjectLevelDefinition)definiion.LevelArray[0];
        }
        else {
            this.mpLevel = int.Parse(this.allSupportLevel["mpGeneratorLevel"].LevelNum);
        }

        selectedAutoHero = userProfileMgr.GetListConfig(heroKey + "_" + "AutoHeroSummonList");
        List<Definition> autoHero = Manager.ArmyUnitConfig.GetAutoHeroList().ArrayToList();
        allAutoHeroLevel = LoadUnitLevel(Manager.ArmyUnitConfig, autoHero);
        // Takes the last character of heroKey as a digit, minus one. A non-digit makes int.Parse
        // throw. An index outside 0 to 2 matches no loop iteration, so nothing is removed.
        int index = int.Parse (this.HeroKey[this.HeroKey.Length-1].ToString ()) - 1;
        for (int i = 0; i < SUMMON_HERO_KEY.Length; i++) {
            if(i==index) {
                allAutoHeroLevel.Remove(SUMMON_HERO_KEY[i]);
            }
        }

        selectedArmy = userProfileMgr.GetListConfig(heroKey + "_" + "ArmySummonList");
        selectedSummonArmy = userProfileMgr.GetListConfig(heroKey + "_" + "SummonList");
        allArmyLevel = new Dictionary<string, ObjectLevelDefinition>();
        List<Definition> army = Manager.ArmyUnitConfig.GetSummonableUnitList().ArrayToList();
        // Summonable units and environment units are merged into one dictionary; a key present in
        // both lists makes Add throw ArgumentException.
        allArmyLevel = LoadUnitLevel(Manager.ArmyUnitConfig, army);
        List<Definition> envUnit = Manager.EnvUnitConfig.EnvUnitList.ArrayToList();
        Dictionary<string, ObjectLevelDefinition> envUnitLevel = LoadUnitLevel(Manager.EnvUnitConfig, envUnit);
        foreach(KeyValuePair<string, ObjectLevelDefinition> item in envUnitLevel) {
            allArmyLevel.Add(item.Key, item.Value);
        }

        activatedItem = userProfileMgr.GetListConfig(heroKey + "_" + "UsedItem");
        slotItemKey = new Dictionary<int, List<string>>();
        for(int i = 0; i < 2; i++) {
            slotItemKey.Add(i, userProfileMgr.GetListConfig(heroKey + "_" + i + "_" + "SlotItem"));
        }

        // In-game quantities cover the PVE, PVP and shared lists and default to 0. Before-game
        // items use the same heroKey_key_ItemQty pattern, so an item key in both groups reads and
        // writes one stored value.
        List<Definition> list = Manager.ItemConfig.GetPVEInGameItemList().ArrayToList();
        list.AddRange (Manager.ItemConfig.GetPVPInGameItemList ().ArrayToList ());
        list.AddRange (Manager.ItemConfig.GetSharedInGameItemList ().ArrayToList ());
        for(int i = 0; i < list.Count; i++) {
            var inGameQtyString = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + list[i].Key + "_" + "ItemQty");
            int qty = inGameQtyString == null ? 0 : int.Parse(inGameQtyString);
            inGameItemQty.Add(list[i].Key, qty);
        }

        List<Definition> beforeItemList = Manager.ItemConfig.BeforeItemList.ArrayToList();
        for(int i = 0; i < beforeItemList.Count; i++) {
            var beforeItemQtyString = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + beforeItemList[i].Key + "_" + "ItemQty");
            int qty = beforeItemQtyString == null ? 0 : int.Parse(beforeItemQtyString);
            beforeGameItemQty.Add(beforeItemList[i].Key, qty);
        }

        var levelProgressInString = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + "LevelProgress");
        if (levelProgressInString == null) {
            Debug.Log ("KEY_LEVEL_PROGRESS null");
            levelProgress.Clear ();
            levelProgress.Add (1, 1);
            currentLevel[MAP_INDEX] = 1;
            currentLevel[STAGE_INDEX] = 1;
        } else {
            int maxMap = 1;
            int maxStage = 1;
            // Splits the stored string into pairs. For example, "1,5,2,3" records (1,5) and (2,3)
            // and sets the position to dungeon 2, stage 3. A string with an odd number of parts is
            // ignored entirely. A pair is skipped if either value fails to parse or is not
            // positive. On equal dungeon ids the later pair wins. A stored dungeon 1 overwrites
            // the (1,1) that ResetUserProfile added.
            string[] progress = levelProgressInString.Split (delimiter);
            if (progress.Length % 2 == 0) {
                for (int i = 0; i < progress.Length; i += 2) {
                    int tempMap;
                    int tempStage;
                    if (int.TryParse (progress [i], out tempMap) && int.TryParse (progress [i + 1], out tempStage) && tempMap > 0 && tempStage > 0) {
                        if (tempMap >= maxMap) {
                            maxMap = tempMap;
                            maxStage = tempStage;
                        }

                        if (!levelProgress.ContainsKey (tempMap)) {
                            levelProgress.Add (tempMap, tempStage);
                        } else {
                            levelProgress [tempMap] = tempStage;
                        }
                    }
                }
            }

            if (levelProgress.Count > 0) {
                currentLevel [MAP_INDEX] = maxMap;
                currentLevel [STAGE_INDEX] = maxStage;
            } else {
                levelProgress.Add (1, 1);
                currentLevel [MAP_INDEX] = 1;
                currentLevel [STAGE_INDEX] = 1;
            }
        }

        var newDungeonInString = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + "NewDungeon");
        // Assigned to the field rather than through NewDungeon so that loading does not trigger
        // the setter's write.
        this.newDungeon = newDungeonInString == null ? 0 : int.Parse (newDungeonInString);

        // Coin and gem totals use keys without a hero prefix, so every hero's profile reads and
        // writes the same totals.
        var coinstring = Manager.UserProfileManager.GetKeyPairConfig("CoinTotal");
        coins = coinstring == null ? coins : int.Parse(coinstring);

        var gemstring = Manager.UserProfileManager.GetKeyPairConfig("GemTotal");
        gems = gemstring == null ? gems : int.Parse(gemstring);

        var unlockNoteLevel = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + "UnlockNotificationLevel");
        this.unlockNoteLevel = unlockNoteLevel == null ? this.unlockNoteLevel : int.Parse(unlockNoteLevel);

        var unlockNoteDungeon = Manager.UserProfileManager.GetKeyPairConfig(heroKey + "_" + "UnlockNotificationDungeon");
        this.unlockNoteDungeon = unlockNoteDungeon == null ? this.unlockNoteDungeon : int.Parse(unlockNoteDungeon);
        // The unlock string is built only when none is stored, so unlocks saved earlier survive
        // reloads.
        if (userProfileMgr.GetKeyPairConfig(UserProfileManager.KEY_DUNGEON_UNLOCK) == null) ResetDungeonLock();
        Debug.Log("Completely load " + heroKey + " profile");
    }

    /// <summary>
    /// Passes the stored level for the key, or -1 when none is stored, to the configuration's level
    /// lookup.
    /// </summary>
    public ObjectLevelDefinition GetCurrectLevel(Configuration config, string key) {
        var levelString = userProfileMgr.GetKeyPairConfig(heroKey + "_" + key);
        int level = levelString == null ? -1 : int.Parse(levelString);
        return config.GetSpecificLevel(key, level);
    }

    /// <summary>
    /// Writes every section back. A level with LevelNum "-1" is stored as "-1" and parsed back to
    /// -1 on the next load. The result of SaveSelectedArmy is ignored, so an over-limit army
    /// selection leaves the stored summon lists unchanged while everything else is still saved.
    /// </summary>
    public void SaveUserProfile() {
        Debug.Log("Start save " + heroKey + " profile");
        userProfileMgr.AddKeyPairConfig(heroKey + "_" + heroKey, heroLevel.ToString());

        userProfileMgr.ResetListConfig(heroKey + "_" + "SelectedSP");
        // Unlike SaveSelectedSP, this path writes the selection without checking it against
        // spSlotLimit.
        List<string> sp = selectedSP;
        for(int i = 0; i < sp.Count; i++) {
            userProfileMgr.AddListConfig(heroKey + "_" + "SelectedSP", sp[i]);
        }

        // SP, auto-hero, army and support levels all share the heroKey_unitKey namespace, so the
        // same unit key in two of these dictionaries ends up with whichever value is written last.
        foreach(KeyValuePair<string, ObjectLevelDefinition> unitLevel in spLevel) {
            userProfileMgr.AddKeyPairConfig(heroKey + "_" + unitLevel.Key, unitLevel.Value.LevelNum);
        }

        foreach(KeyValuePair<string, ObjectLevelDefinition> unitLevel in allAutoHeroLevel) {
            userProfileMgr.AddKeyPairConfig(heroKey + "_" + unitLevel.Key, unitLevel.Value.LevelNum);
        }
        SaveSelectedArmy();
        foreach(KeyValuePair<string, ObjectLevelDefinition> unitLevel in allArmyLevel) {
            userProfileMgr.AddKeyPairConfig(heroKey + "_" + unitLevel.Key, unitLevel.Value.LevelNum.ToString());
        }

        SaveUsedItem();
        SaveBeforeGameItemQty();
        SaveSlotItemKey();
        SaveInGameQty();

        foreach(KeyValuePair<string, ObjectLevelDefinition> unitLevel in allSupportLevel) {
            userProfileMgr.AddKeyPairConfig(heroKey + "_" + unitLevel.Key, unitLevel.Value.LevelNum.ToString());
        }

        SaveLevelProgress();

        userProfileMgr.AddKeyPairConfig("CoinTotal", coins.ToString());
        userProfileMgr.AddKeyPairConfig("GemTotal", gems.ToString());

        userProfileMgr.AddKeyPairConfig(heroKey + "_" + "UnlockNotificationLevel", unlockNoteLevel.ToString());
        userProfileMgr.AddKeyPairConfig(heroKey + "_" + "UnlockNotificationDungeon", unlockNoteDungeon.ToString());
        Debug.Log("Finish save " + heroKey + " profile");
    }

    /// <summary>
    /// Produces the "map,stage,..." string that LoadUserProfile parses; the "," matches delimiter.
    /// Nothing is written when levelProgress is empty.
    /// </summary>
    public void SaveLevelProgress() {
        if (levelProgress.Count > 0) {
            List<string> progress = new List<string>();
            foreach (int key in levelProgress.Keys) {
                progress.Add (key.ToString ());
                progress.Add (levelProgress [key].ToString ());
            }
            userProfileMgr.AddKeyPairConfig (heroKey + "_" + "LevelProgress", string.Join (",", progress.ToArray ()));
        }
    }

    /// <summary>
    /// Returns false and writes nothing when more SPs are selected than spSlotLimit allows;
    /// otherwise it replaces the stored list in order.
    /// </summary>
    public bool SaveSelectedSP() {
        UserProfileManager userProfileMgr = Manager.UserProfileManager;
        if(spSlotLimit < selectedSP.Count) {
            Debug.Log("selected sp > slot limit");
            return false;
        }

        userProfileMgr.ResetListConfig(heroKey + "_" + "SelectedSP");
        for(int i = 0; i < selectedSP.Count; i++) {
            userProfileMgr.AddListConfig(heroKey + "_" + "SelectedSP", selectedSP[i]);
        }
        return true;
    }

    /// <summary>
    /// Refuses with false when more units are selected than summonLimit allows. SummonList is
    /// rebuilt as one entry per auto hero ("Lock" when its level is "-1"), followed by exactly
    /// MAX_SELECT_ARMY army entries padded with "Lock". For example, auto heroes A (level 2) and B
    /// (-1), army [X] and a limit of 3 give A, Lock, X, Lock, Lock.
    /// </summary>
    public bool SaveSelectedArmy() {
        UserProfileManager userProfileMgr = Manager.UserProfileManager;
        if(summonLimit < selectedArmy.Count) {
            Debug.Log("selected army > summonLimit");
            return false;
        }

        userProfileMgr.ResetListConfig(heroKey + "_" + "SummonList");
        userProfileMgr.ResetListConfig(heroKey + "_" + "AutoHeroSummonList");
        userProfileMgr.ResetListConfig(heroKey + "_" + "ArmySummonList");
        foreach(KeyValuePair<string, ObjectLevelDefinition> autoHeroLevel in allAutoHeroLevel){
            if(autoHeroLevel.Value.LevelNum != "-1") {
                userProfileMgr.AddListConfig(heroKey + "_" + "AutoHeroSummonList", autoHeroLevel.Key);
                userProfileMgr.AddListConfig (heroKey + "_" + "SummonList", autoHeroLevel.Key);
            }
            else {
                userProfileMgr.AddListConfig (heroKey + "_" + "SummonList", "Lock");
            }
        }

        for(int i = 0; i < UserProfileManager.MAX_SELECT_ARMY; i++) {
            // Selected units beyond MAX_SELECT_ARMY are not written to either list.
            if(i < selectedArmy.Count) {
                userProfileMgr.AddListConfig (heroKey + "_" + "ArmySummonList", selectedArmy [i]);
                userProfileMgr.AddListConfig (heroKey + "_" + "SummonList", selectedArmy [i]);
            }
            else {
                userProfileMgr.AddListConfig (heroKey + "_" + "SummonList", "Lock");
            }
        }

        // Reloads selectedSummonArmy from storage so the in-memory list matches exactly what was
        // just written.
        this.selectedSummonArmy = userProfileMgr.GetListConfig(heroKey + "_" + "SummonList");

        return true;
    }

    /// <summary>
    /// Clears both stored slots first, so a slot emptied in memory is also emptied in storage. The
    /// loop reads slotItemKey by index, so its keys must run 0 to Count - 1 or the indexer throws.
    /// </summary>
    public void SaveSlotItemKey() {
        for(int i = 0; i < 2; i++) {
            userProfileMgr.ResetListConfig(heroKey + "_" + i + "_" + "SlotItem");
        }

        for(int i = 0; i < slotItemKey.Count; i++) {
            for(int j = 0; j < slotItemKey[i].Count; j++) {
                userProfileMgr.AddListConfig(heroKey + "_" + i + "_" + "SlotItem", slotItemKey[i][j]);
            }
        }
    }

    /// <summary>
    /// Overwrites each key without clearing first, so an item removed from the dictionary keeps its
    /// last stored quantity.
    /// </summary>
    public void SaveInGameQty() {
        foreach(KeyValuePair<string, int> keyValuePair in inGameItemQty) {
            userProfileMgr.AddKeyPairConfig(heroKey + "_" + keyValuePair.Key + "_" + "ItemQty", keyValuePair.Value.ToString());
        }
    }

    /// <summary>
    /// Clears the stored list and appends activatedItem in order, so the stored order matches the
    /// in-memory order.
    /// </summary>
    public void SaveUsedItem() {
        userProfileMgr.ResetListConfig(heroKey + "_" + "UsedItem");

        for(int i = 0; i < activatedItem.Count; i++) {
            userProfileMgr.AddListConfig(heroKey + "_" + "UsedItem", activatedItem[i]);
        }
    }

    /// <summary>
    /// Shares the heroKey_key_ItemQty pattern with SaveInGameQty, so whichever of the two runs
    /// later decides the value of any key that appears in both.
    /// </summary>
    public void SaveBeforeGameItemQty() {
        foreach(KeyValuePair<string, int> keyValuePair in beforeGameItemQty) {
            userProfileMgr.AddKeyPairConfig(heroKey + "_" + keyValuePair.Key + "_" + "ItemQty", keyValuePair.Value.ToString());
        }
    }

    /// <summary>
    /// Looks up each unit's stored level, using -1 when none is stored, and takes the matching
    /// definition from config. A key repeated in keyList makes Add throw ArgumentException.
    /// </summary>
    private Dictionary<string, ObjectLevelDefinition> LoadUnitLevel(Configuration config, List<Definition> keyList) {
        Dictionary<string, ObjectLevelDefinition> ret = new Dictionary<string, ObjectLevelDefinition>();

        for(int i = 0; i < keyList.Count; i++) {
            var levelstring = userProfileMgr.GetKeyPairConfig(heroKey + "_" + keyList[i].Key);
            int level = levelstring == null ? -1 : int.Parse(levelstring);
            ObjectLevelDefinition objectLevel = config.GetSpecificLevel(keyList[i].Key, level);
            ret.Add(keyList[i].Key, objectLevel);
        }
        return ret;
    }
}
