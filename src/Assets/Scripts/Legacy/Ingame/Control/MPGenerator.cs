/*
 * Tracks the player's MP and MP generator level during a battle, plus a parallel enemy record held
 * in an MPData. Awake reads the starting MP from the level setting and the generator attributes
 * from the profile's current level, and copies the same numbers into the enemy record. Update adds
 * MP at the generation rate only while TriggerTimer is set, then clamps it to capacity every
 * frame. UpgradeMPGenerator and UpgradeEnemyMp step one side along the same level table, deduct
 * the cost, reload rate, cost and capacity, raise the rate-change event and play a level-up effect
 * on that side's hero. SyncMPInfo overwrites the player's values from an MPData.
 */
using UnityEngine;
using System;

public class MPGenerator : MonoBehaviour
{
    private LevelConfiguration levelConfig;
    private GameConfiguration gameConfig;
    private UnitManager unitManager;

    private int currentLevel;
    private GamePlayMode currentGameMode;
    private double genMPRate;
    private double requireMP;
    private double capacity;
    /// <summary>
    /// Static, so the value is shared by every MPGenerator and exposed through the static PlayerMP
    /// property; Awake resets it only in the three game modes listed in its switch.
    /// </summary>
    private static float playerMP;
    private int currentMPLevel;
    private Definition mpDef;
    private bool triggerTimer = false;

    private MPData enemyData;
    private Character hero;
    public GameObject levelup;
    [SerializeField] private UISprite mpBar;
    [SerializeField] protected UISprite debuffIcon;
    [SerializeField] protected TweenAlpha debuffTweenAlpha;

    // event

    public event GenMPRateChangeHandler genMPRateChangeEvent;
    public event GameDelegate.VoidDelegate mpLevelUpHandler;

    // properties

    public static float PlayerMP
    {
        get { return playerMP; }
        set { playerMP = value; }
    }

    public double GenMPRate
    {
        get { return genMPRate; }
        set { genMPRate = value; }
    }

    public MPData EnemyData
    {
        get { return enemyData; }
        set { enemyData = value; }
    }

    public int CurrentMPLevel
    {
        get { return currentMPLevel; }
        set { currentMPLevel = value; }
    }

    public double RequireMP
    {
        get { return requireMP; }
        set { requireMP = value; }
    }

    public double Capacity
    {
        get { return capacity; }
        set { capacity = value; }
    }

    public bool TriggerTimer
    {
        get { return triggerTimer; }
        set { triggerTimer = value; }
    }

    public void Awake()
    {
        Debug.Log("MPGenerator - Awake");
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        currentLevel = Manager.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);
        currentGameMode = profile.GameMode;
        levelConfig = Manager.LevelConfig;
        gameConfig = Manager.GameConfig;
        unitManager = GetComponent<UnitManager>();
        triggerTimer = false;

        enemyData = new MPData();

        // In any other mode nothing below is loaded, so capacity stays 0 and Update clamps
        // playerMP to at most 0.
        switch (currentGameMode)
        {
            case GamePlayMode.PVE:
            case GamePlayMode.PVP:
            case GamePlayMode.FakePVP:
                // level config
                LevelDefinition levelDef = levelConfig.GetLevel(currentLevel);
                // Starting MP comes from the level definition, while rate, cost and capacity come
                // from the profile's generator level.
                playerMP = float.Parse(levelDef.LevelSetting["defaultMP"]);

                // user profile
                mpDef = gameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
                ObjectLevelDefinition mpObjLevelData = profile.AllSupportLevel["mpGeneratorLevel"];
                // currentMPLevel is used as an index into mpDef.LevelArray, so LevelNum "3"
                // becomes index 2 and the next upgrade loads LevelArray[3].
                currentMPLevel = int.Parse(mpObjLevelData.LevelNum) - 1;
                genMPRate = double.Parse(mpObjLevelData.GetAttributeValue("genRateInSecond"));
                requireMP = double.Parse(mpObjLevelData.GetAttributeValue("requireMP"));
                capacity = double.Parse(mpObjLevelData.GetAttributeValue("capacity"));
                // The enemy starts with exactly the player's values; the enemy record's
                // CurrentMPLevel is not assigned here.
                enemyData.CurrentMP = playerMP;
                enemyData.GenMPRate = genMPRate;
                enemyData.RequireMP = requireMP;
                enemyData.Capacity = capacity;
                break;
        }

    }

    public void Update()
    {
        // calculate the new val
        if (triggerTimer)
        {
            // A zero or negative rate adds nothing; otherwise the rate is rounded to two decimals,
            // e.g. 1.237 becomes 1.24, and at a 0.0167 s frame adds about 0.0207 MP.
            float calGenMPRate = (genMPRate <= 0) ? 0 : (float)Math.Round(genMPRate, 2);
            playerMP += Time.deltaTime * calGenMPRate;
        }
        // The clamp runs even while the timer is off, so MP set above capacity through PlayerMP is
        // cut back on the next frame.
        playerMP = (float)System.Math.Min(playerMP, capacity);
    }

    public bool IsMaxMPLevel()
    {
        // True when no entry follows the current index, e.g. with 5 levels, index 4 is the
        // maximum.
        return (currentMPLevel + 1 >= mpDef.LevelArray.Count) ? true : false;
    }

    public bool UpgradeMPGenerator()
    {
        // true mean success
        if (currentMPLevel + 1 < mpDef.LevelArray.Count) // has data
        {
            currentMPLevel++;
            // The cost is the old level's requireMP, taken before it is reloaded below, and MP
            // floors at 0: 30 MP with a cost of 50 leaves 0.
            playerMP = Mathf.Max(0, (float)(playerMP - requireMP));
            ObjectLevelDefinition nextLevelMPDef = (ObjectLevelDefinition)mpDef.LevelArray[currentMPLevel];

            genMPRate = double.Parse(nextLevelMPDef.GetAttributeValue("genRateInSecond"));
            requireMP = double.Parse(nextLevelMPDef.GetAttributeValue("requireMP"));
            capacity = double.Parse(nextLevelMPDef.GetAttributeValue("capacity"));

            switch (currentGameMode)
            {
                case GamePlayMode.PVP:
                case GamePlayMode.FakePVP:
                    break;
            }

            if (genMPRateChangeEvent != null)
                genMPRateChangeEvent(UnitOwner.Player, (float)genMPRate);

            PlayUpLevelEffect(UnitOwner.Player);
            if (mpLevelUpHandler != null)
            {
                // Raised only for player upgrades; enemy upgrades fire the rate event alone.
                mpLevelUpHandler();
            }
            return true;
        }
        return false;
    }

    public bool UpgradeEnemyMp()
    {
        // The enemy uses the same level table as the player but must also hold at least its
        // current RequireMP.
        if ((enemyData.CurrentMPLevel + 1 < mpDef.LevelArray.Count) && (enemyData.CurrentMP >= enemyData.RequireMP)) // has data and enough mp
        {
            enemyData.CurrentMPLevel++;
            enemyData.CurrentMP = Mathf.Max(0, (float)(enemyData.CurrentMP - enemyData.RequireMP));
            ObjectLevelDefinition nextLevelMPDef = (ObjectLevelDefinition)mpDef.LevelArray[enemyData.CurrentMPLevel];

            enemyData.GenMPRate = double.Parse(nextLevelMPDef.GetAttributeValue("genRateInSecond"));
            enemyData.RequireMP = double.Parse(nextLevelMPDef.GetAttributeValue("requireMP"));
            enemyData.Capacity = double.Parse(nextLevelMPDef.GetAttributeValue("capacity"));

            if (genMPRateChangeEvent != null)
                genMPRateChangeEvent(UnitOwner.Enemy, (float)enemyData.GenMPRate);

            PlayUpLevelEffect(UnitOwner.Enemy);
            return true;
        }
        return false;
    }

    public void ChangeMPBar(Color color)
    {
        mpBar.color = color;
    }

    public void MaxCurrentMP()
    {
        // Fills MP to the current level's capacity, which Update's clamp then leaves unchanged.
        playerMP = (float)capacity;
    }

    public void PlayDebuffEffect(bool trigger)
    {
        debuffIcon.enabled = trigger;
        // Reset rewinds the tween so that enabling it plays from the start on each call.
        debuffTweenAlpha.Reset();
        debuffTweenAlpha.enabled = trigger;
    }

    public void PlayUpLevelEffect(UnitOwner unitOwner)
    {
        if (levelup == null)
        {
            Debug.LogWarning("Missing Levelup prefab");
            return;
        }
        // Picks the summoned hero of the given side, so the effect needs that hero to be summoned.
        Hero targetHero = (unitOwner == UnitOwner.Player) ? unitManager.SummonedHero : unitManager.SummonedEnemyHero;
        GameObject levelupEffect = Instantiate(levelup, targetHero.transform.position, Quaternion.identity) as GameObject;
        // Parenting to the hero makes the effect follow it as it moves.
        levelupEffect.transform.parent = targetHero.transform;
    }

    public void SyncMPInfo(MPData mpData)
    {
        // Only the player fields are replaced; enemyData is left unchanged.
        playerMP = mpData.CurrentMP;
        currentMPLevel = mpData.CurrentMPLevel;
        genMPRate = mpData.GenMPRate;
        requireMP = mpData.RequireMP;
        capacity = mpData.Capacity;
    }
}
