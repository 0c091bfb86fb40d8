/*
 * Builds and runs the units of one battle. Start preloads pooled prefabs for the selected army
 * and, in PVE, for every unit in the level's waves, then spawns the home portal, the hero, bonus
 * units from the environment config and the enemy portal. Every spawn ends in the six-argument
 * UnitSpawn, which takes a pooled or freshly loaded prefab, names and places it, registers it in
 * the shared UnitCounter, applies its level config, charges player MP, wires death events and
 * raises item events. Deaths return through UnitDead, which updates the counter and the win/lose
 * state that ProcessFinishAllWave reports through winLoseHandler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UnitManager : MonoBehaviour {

    /// <summary>
    /// Prefab folder for enemy units in PVE; GetResourcePath uses RESOURCE_ARMY_DIR in every other
    /// case.
    /// </summary>
    public const string RESOURCE_ENEMY_DIR = "Prefabs/Creatures/Enemies/Units/"  ;
	public const string RESOURCE_ARMY_DIR = "Prefabs/Creatures/Allies/Units/" ;
	/// <summary>
	/// Used as the hash key for the hero in the HeroSummon item event.
	/// </summary>
	public const string RESOURCE_HERO_NAME = "Hero" ;
	public const string RESOURCE_CREATURE_NAME = "Creature" ;
	public const string RESOURCE_SUMMON_HERO_NAME = "Warrior";
	/// <summary>
	/// Serves both as the env-config key and as the spawn name of the home portal; UnitDead matches
	/// SummonName against it to detect defeat.
	/// </summary>
	public const string KEY_PORTALA = "PortalA" ;
	/// <summary>
	/// Key and spawn name of the enemy portal; UnitSpawn gives the unit spawned under this name the
	/// level-based portal setup, and UnitDead passes a name match to ProcessFinishAllWave as a
	/// destroyed portal.
	/// </summary>
	public const string KEY_PORTALB = "U01" ;
	
	/// <summary>
	/// Base x for enemy spawns, shifted up by 0 to 9; enemies are set to move right.
	/// ARMY_SPAWN_X_POINT is the player-side base, shifted down by 1 to 10, and is also the hero's
	/// x.
	/// </summary>
	public const float ENEMY_SPAWN_X_POINT = -210 ;
	public const float ARMY_SPAWN_X_POINT = 240 ;

    /// <summary>
    /// Upper bound of the random offset rnd (1 to 100) in GetNextSpawnPosition and the base depth
    /// of player lanes.
    /// </summary>
    private const int LANES_DIFF_Z = 100;
    /// <summary>
    /// Horizontal spawn jitter range; UnitPreload also reuses it as the preload instance count and
    /// frame count.
    /// </summary>
    private const int X_RANDOM = 10;
    /// <summary>
    /// Marks that no level was passed to UnitSpawn: player units then take their level from the
    /// profile, enemies the config default.
    /// </summary>
    private const int UNDEFINED_LV = -10;

    /// <summary>
    /// Guards Start's preload and spawn block so it runs once; exposed through IsSummonedHero.
    /// </summary>
    private bool isSummonedFinish = false;
    
	/// <summary>
	/// The player's hero; its death means defeat in UnitDead, and GameFinish and
	/// BroadcastWinLoseEvent treat it apart from other units.
	/// </summary>
	private Hero summonedHero ;
	/// <summary>
	/// Assigned here only through SummonedEnemyHero; in PVP and FakePVP its death counts as a win.
	/// </summary>
	private Hero summonedEnemyHero;

	/// <summary>
	/// Must be filled before HeroSpawn, which hands it to SpConfig.SetupConfig.
	/// </summary>
	private List< string> heroEquirpSP ;
	/// <summary>
	/// Army keys from the profile; UnitPreload skips entries equal to "Lock".
	/// </summary>
	private List<string> availableSummonList;

    // ; reference of 2 portal on both side
	private Character homePortal;
    private Character enemyPortal;
	
	/// <summary>
	/// After UnitPreload this holds the Enemy pool in PVE and the Player pool otherwise; UnitSpawn
	/// draws every non-player unit with a preloaded prefab from it.
	/// </summary>
	private SpawnPool pool = null ;
	
    // This is Key in Army_unit.xls which represent Hero unit to appear when summoned at front portal
	private string[] SUMMON_HERO_KEY = new string[]  {"B01","B02","B03"} ;
	/// <summary>
	/// Y offsets per lane, indexed by the Lanes enum value; index 0 is the lane used for portals,
	/// hero and bonus units.
	/// </summary>
	private float[] LANES_Position = new float[] {30f,50f,60f};

    // ; contain data and reference of all unit in 2 field
	private UnitCounter unitCounter;
    private DataSyncManager dataSyncManager;
    
    public UnitCounter UnitCounter
    {
    	get {
    		return this.unitCounter;
    	}
    	set {
    		this.unitCounter = value;
    	}
    }

    // InGame UI to update HP portal, MP, MP per second
    [SerializeField]
    private InGamePanel inGamePanel;
    // Update Progress and HP portal enemy during combat 
    [SerializeField]
    private ProgressBar progressBar;

    // <see> EnvManager.cs
    private EnvManager envManager;

    // Component that drop item by percentage from reward list
    private DropItemsManager dropItemManager;

    // GameObject that manages array of event item <see> Item.cs
    private ItemManager itemManager;

    /// <summary>
    /// Invoked without a null check, so a listener must be attached before any spawn; Start
    /// subscribes ItemManager first for that reason.
    /// </summary>
    public event ItemEventHandler itemEventHandler;

    private WaveResolver waveResolver;

    private UserProfile userProfile;

    // Preloaded unit resources by unit key
    private Dictionary<string, UnityEngine.Object> preloadedUnit;
    
	// GameObject contain all unit of player
	[SerializeField]
	private GameObject playerObjectParent ;
	
	// GameObject contain all unit in Enemy Field
	[SerializeField]
	private GameObject enemyObjectParent ;

    // WinLose status of game play
    private PlayerWinLose playerWinLose;

    /// <summary>
    /// Raised on every ProcessFinishAllWave call, also without a null check.
    /// </summary>
    public event WinLoseHandler winLoseHandler;

	/// <summary>
	/// Order matters: components and the item listener come first, then the profile data
	/// UnitPreload reads, then preload, because UnitSpawn looks prefabs up in the dictionary that
	/// preload builds.
	/// </summary>
	public void Start () {
		this.envManager = this.GetComponent<EnvManager>() ;
        this.waveResolver = this.GetComponent<WaveResolver>();
        
        this.dropItemManager = this.GetComponent<DropItemsManager>();

        this.itemManager = this.GetComponent<ItemManager>();

        this.itemEventHandler += this.itemManager.ItemEventListener;

		ReviveManager reviveManager = this.GetComponent<ReviveManager>();
		
        // Scene lookups replace any values serialized into the two parent fields.
        this.playerObjectParent = GameObject.Find("Unit/Player") ;
		
		this.enemyObjectParent = GameObject.Find("Unit/Enemy") ;
		
        this.unitCounter = new UnitCounter(this.SUMMON_HERO_KEY);
        this.userProfile = Manager.UserProfileManager.GetSelectedProfile();
        this.availableSummonList = userProfile.SelectedArmy;
        
		if( !this.isSummonedFinish )
		{
            this.UnitPreload();
            
			Definition envUnitDef = Manager.EnvUnitConfig.GetDefinitionByInternalKey(KEY_PORTALA);
            // Home portal at x 280 on floor 0, lane 0 offset plus 10, depth 25, without summon
            // effect.
            this.homePortal = this.UnitSpawn(KEY_PORTALA, envUnitDef, new Vector3(280, envManager.GetStageBGPositionY(0) + this.LANES_Position[0] + 10 , 25), UnitOwner.Player, false).GetComponentInChildren<Character>();
        
            this.homePortal.isMainUnit = true  ;
	        // Portal and hero both hand their pending death to ReviveManager.
	        this.homePortal.beforeDeadEvent +=  reviveManager.StartReviveProcess  ;
            
       		this.heroEquirpSP = this.userProfile.SelectedSP;
			
			string heroKey = this.userProfile.HeroKey;
			
			// Hero at x 240 on lane 0 of floor 0, depth 5.
			this.summonedHero = this.HeroSpawn(heroKey, new Vector3( ARMY_SPAWN_X_POINT, envManager.GetStageBGPositionY(0) + this.LANES_Position[0], 5  ));
        
	        this.summonedHero.beforeDeadEvent  +=   reviveManager.StartReviveProcess  ;

		    /*
		     * To add bonus to spawn unit at another lane
		     * 1. add spawnPos01 - 10
		     * 		to spawn unit at another lane
		     * 		- update at Army_unit.xls
		     * 
		     * 2. Bump Number of SummonPos
		     * 		- summonCount="3" in Army_unit.xls, bind with Summon_Creature.prefab
		         * 		add new attribute
		         * 				<Attribute key="spawnPos0*" Value="X,LaneNo,DepthZ"/>
		     *       		do in all prefab lower to number of summonCount
		     */
            ArrayList unitDataList = Manager.EnvUnitConfig.EnvUnitList;
            
            for (int i = 0; i < unitDataList.Count; i++)
            {
                envUnitDef = (Definition)unitDataList[i];

                // Only env units whose profile level is not "-1" get bonus spawns.
                if (userProfile.AllArmyLevel[envUnitDef.Key].LevelNum != "-1")
                {

                    int bonusSpawn = int.Parse(envUnitDef.GetAttributeValue("summonCount"));
                    Definition summonPosListDef = (Definition)envUnitDef.ChildObjectMap["spawnPos"];
                    for (int j = 0; j < bonusSpawn; j++)
                    {
                        // Reads spawnPos01, spawnPos02 and so on up to summonCount; each value is
                        // "X,LaneNo,DepthZ", and LaneNo serves as the floor index for the height.
                        // With summonCount 2, spawnPos01 and spawnPos02 are read.
                        string[] spawnPosList = ((string)(summonPosListDef.AttributeMap["spawnPos" + (j + 1).ToString("00")])).Split(',');
                        float posX = float.Parse(spawnPosList[0]);
                        float posY = envManager.GetStageBGPositionY(int.Parse(spawnPosList[1])) + this.LANES_Position[0] + 10;
                        float posZ = float.Parse(spawnPosList[2]);
                        Vector3 bonusSpawnPos = new Vector3(posX, posY, posZ);
                        this.UnitSpawn(GetNextSummonUnitName(UnitOwner.Player, envUnitDef.Key), envUnitDef, bonusSpawnPos, UnitOwner.Player, false);
                    }
                }
            }
            
			// spawnProcess of Enemy Portal
            envUnitDef = Manager.EnvUnitConfig.GetDefinitionByInternalKey(KEY_PORTALB);
            // Enemy portal on the top floor (NumberOfFloor - 1) at x -225, depth 25; spawning it
            // under the name KEY_PORTALB triggers the portal-level branch in UnitSpawn.
            this.enemyPortal = this.UnitSpawn(KEY_PORTALB, envUnitDef, new Vector3(-225, envManager.GetStageBGPositionY(envManager.NumberOfFloor - 1) + this.LANES_Position[0]+10, 25), UnitOwner.Enemy, false).GetComponentInChildren<Character>();
			
	        this.isSummonedFinish = true;
			Debug.Log("Finish load UnitManager ");
		}  
		
		// Raised on every Start, even when the spawn block was skipped.
		itemEventHandler(GameEventType.GameStart, this, null);

	}

    private void SetupPVP()
    {

    }
	public Hero HeroSpawn(string key, Vector3 spawnPosition )
	{
        return this.HeroSpawn(key, spawnPosition, UnitOwner.Player);
	}
	
	
	public Hero HeroSpawn(string key, Vector3 spawnPosition, UnitOwner owner) 
	{
        // Hero spawns are named "Hero_" plus key, so they cannot collide with the "Summon_" names
        // from GetNextSummonUnitName.
        string spawnName = "Hero_" + key;
    
        Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
    
        GameObject heroGameObject = this.UnitSpawn(spawnName, heroDef, spawnPosition, owner, false);

		// UnitSpawn can return null when its ArgumentException handler ran before a unit was
		// assigned.
		if (heroGameObject == null)
		{
			return null ;
		}
        
		Hero hero = heroGameObject.GetComponentInChildren<Hero>();
		hero.HeroKey = key ;
		hero.isMainUnit = true ;

		Manager.SpConfig.SetupConfig(heroDef, hero, this.heroEquirpSP);
        
        // The hash pairs "Hero" with the hero and "UnitDef" with its definition for item
        // listeners.
        itemEventHandler(GameEventType.HeroSummon, this, Utils.Hash(RESOURCE_HERO_NAME, hero, "UnitDef", heroDef));

        return hero;
	}

    /// <summary>
    /// Player summon by key, with an automatic name, a random lane position and the summon effect.
    /// </summary>
    public GameObject UnitSpawn(string summonKey) 
    {

        Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey);

        string spawnName = this.GetNextSummonUnitName(UnitOwner.Player, unitDef.Key) ;

        return this.UnitSpawn(spawnName, unitDef, this.GetNextSpawnPosition(unitDef, UnitOwner.Player), UnitOwner.Player, true);
    }
    
    public GameObject UnitSpawn(string summonKey, Vector3 position, UnitOwner owner)
    {
        Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey);

        return this.UnitSpawn(unitDef, position, owner, true);
    }
    
    public GameObject UnitSpawn(Definition unitDef, Vector3 position, UnitOwner owner, bool summonEffect )
    {
        string spawnName = this.GetNextSummonUnitName(owner, unitDef.Key) ;
        return this.UnitSpawn(spawnName, unitDef, position, owner, summonEffect);
    }
	
	/// <summary>
	/// Delegates with UNDEFINED_LV so the level is resolved per owner in the main overload.
	/// </summary>
	public GameObject UnitSpawn(string spawnName, Definition unitDef, Vector3 position, UnitOwner owner, bool summonEffect )
	{
        
        return this.UnitSpawn(spawnName, unitDef, position, owner, UNDEFINED_LV, summonEffect);
	}

	/// <summary>
	/// Every spawn path ends here. The resource path is worked out first because both the direct
	/// load and the warning in the catch use it.
	/// </summary>
	public GameObject UnitSpawn(string spawnName, Definition unitDef, Vector3 position, UnitOwner owner, int unitLevel, bool summonEffect) 
	{

		string resourcePath = this.GetResourcePath(unitDef, userProfile.GameMode , owner);

        GameObject unit = null;

        try 
        {
			// New Architecture : Pre-Load Resource and  Instantite X Copy as a pool
			if (preloadedUnit.ContainsKey(unitDef.Key))
			{
				unit = (owner == UnitOwner.Player ? PoolManager.Pools[Enum.GetName(typeof(UnitOwner), UnitOwner.Player)] : this.pool).Spawn( ((GameObject)preloadedUnit[unitDef.Key]).transform).gameObject ;
			}
			else
			{
            	unit = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(GameObject))) ;
                
			}
            
			// Name and position are set after the spawn, overriding whatever a reused pooled
			// instance carried.
			unit.name = spawnName ;
			unit.transform.position = position ;

			// transfer properties from definition
			
			Character character = unit.GetComponentInChildren<Character>();
            character.SummonKey = unitDef.Key;
			// Case-insensitive parse of unitType; a missing or unknown value throws an
			// ArgumentException, which the catch below logs.
			character.UnitType = (UnitType)Enum.Parse(typeof(UnitType), (string)unitDef.AttributeMap["unitType"], true);
			character.SummonName = spawnName ;
			character.UnitOwner = owner ;
			character.GameMode = userProfile.GameMode ;
            // Depth is the z coordinate truncated to an int.
            character.depth = (int)position.z;
			character.ResetUnit();

			IConfiguration config = Manager.ArmyUnitConfig;

			// Keys the army config does not recognise are set up from the env config instead.
			if( !Manager.ArmyUnitConfig.IsUnitKey( unitDef.Key ) )
			{
				config = Manager.EnvUnitConfig;
            }

            int requireMP = 0;

            // requireMP defaults to 0 when the attribute is absent.
            if (unitDef.AttributeMap.ContainsKey("requireMP"))
            {
                requireMP = int.Parse(unitDef.GetAttributeValue("requireMP"));
            }

			switch(owner)
			{
			
				case UnitOwner.Player :

					this.unitCounter.AddSummonCounter(character) ;
                    int lv = 1;
                    
					// Without an explicit level, the profile key "<HeroKey>_<unitKey>" is read and
					// a missing entry means level 1; for example, hero H and unit A read "H_A".
					if(unitLevel == UNDEFINED_LV)
                    {
                        string levelConfig = Manager.UserProfileManager.GetKeyPairConfig(userProfile.HeroKey + "_" + unitDef.Key);
                        
                        lv = (levelConfig == null) ? 1 : int.Parse(levelConfig);
                    }
                    else
                    {
                        lv = unitLevel;
                    }
                    character = config.SetupConfig(unitDef, character, lv);
                    character.SummonLevel = lv;

					unit.transform.parent = this.playerObjectParent.transform ;
					
					// MP is charged on every player spawn whose definition has requireMP,
					// including the spawns made by Start.
					MPGenerator.PlayerMP = MPGenerator.PlayerMP - requireMP ;
					
					break ;
					
				case UnitOwner.Enemy : 
                
                    unit.transform.parent = this.enemyObjectParent.transform;

					this.unitCounter.AddSummonCounter(character) ;

                    // Enemy deaths feed item drops and the progress bar, and enemy destruction
                    // feeds the wave resolver.
                    character.unitDeadEvent += this.dropItemManager.DropItem;

					character.unitDeadEvent +=  this.progressBar.UnitDead;

                    character.unitDestroyEvent += this.waveResolver.UnitDead;


                    if (spawnName == KEY_PORTALB)
                    {
                        // Portal level defaults to the profile's CurrentDungeon unless the current
                        // level setting has enemyPortalLevel.
                        int portalLevel = userProfile.CurrentDungeon;
                        Definition levelDef = Manager.LevelConfig.GetLevelSetting(LevelManager.CurrentLevel);
                        if (levelDef.AttributeMap.Contains("enemyPortalLevel"))
                        {
                            portalLevel = int.Parse((string)levelDef.AttributeMap["enemyPortalLevel"]);
                        }
                        // Use Portal Level Instead
                        character.SummonLevel = portalLevel; 
                        character = config.SetupConfig(unitDef, character, portalLevel);
                    }
                    else
                    {
                        if (unitLevel == UNDEFINED_LV)
                        {
                            character = config.SetupConfig(unitDef, character);
                        }
                        else
                        {
                            character = config.SetupConfig(unitDef, character, unitLevel);
                        }

                        // SummonLevel records unitLevel as passed, so it holds UNDEFINED_LV when
                        // the config default was applied.
                        character.SummonLevel = unitLevel;
                        // Bosses are pinned to local depth 5 on their parent object.
                        if (character.UnitType == UnitType.Boss)
                        {

                            Vector3 localPosition = character.transform.parent.localPosition;
                            localPosition.z = 5;
                            // Force Boss.Z to lane1
                            character.transform.parent.localPosition = localPosition;
                        }
                    }


					// Enemies spawn at the low-x side and walk right, toward the player side.
					character.MoveDirection = Character.Direction.Right ;

					this.envManager.BoundInMap(character.transform.parent.gameObject , 0f, -1f) ;

					break ;

		    }

            // Units on both sides report destruction to UnitDead, which keeps the counter and win
            // state current.
            character.unitDestroyEvent += this.UnitDead;


            itemEventHandler(GameEventType.UnitSummon, this, Utils.Hash("Character", character, "UnitDef", unitDef ) );

            // A bondUnit attribute spawns a companion as an enemy unit 275 to the right at depth
            // 15, at level bondUnitLevel or 1, without summon effect; its death calls
            // HandleBondUnitDead on this character. The companion goes through this method again,
            // so its own bondUnit is honoured too.
            if (unitDef.AttributeMap.ContainsKey("bondUnit"))
            {
                string bondUnit = (string)unitDef.AttributeMap["bondUnit"];
                int bondUnitLevel = 1;

                if (unitDef.AttributeMap.ContainsKey("bondUnitLevel"))
                {
                    bondUnitLevel = int.Parse((string)unitDef.AttributeMap["bondUnitLevel"]);
                }

                Definition bondUnitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(bondUnit);

                Vector3 bonusPos = new Vector3(character.transform.position.x + 275, character.transform.position.y, 15);

                GameObject bondUnitObject = this.UnitSpawn(this.GetNextSummonUnitName(UnitOwner.Enemy, bondUnit), bondUnitDef, bonusPos, UnitOwner.Enemy, bondUnitLevel, false);

                Character bondUnitCharacter = bondUnitObject.GetComponentInChildren<Character>();

                bondUnitCharacter.unitDeadEvent += character.HandleBondUnitDead;

            }

            // The effect plays only if the caller asked for it and the definition does not set
            // summonEffect to "false".
            if (!unitDef.AttributeMap.ContainsKey("summonEffect") || (unitDef.AttributeMap.ContainsKey("summonEffect") && (string)unitDef.AttributeMap["summonEffect"] != "false"))
            {
                if (summonEffect)
                {
                    this.inGamePanel.AddSummonEffect(character);
                }
            }
        }
        catch (ArgumentException e)
        {
            Debug.LogWarning("EXCEPTION :" + e.Message + "\n" + (string)unitDef.AttributeMap["unitType"] + " " + owner + "\nResource load: " + resourcePath);
        }
        
        return unit;
	}
	
    public bool AbleSummonUnit(string key)
    {
        return this.AbleSummonUnit(UnitOwner.Player,  key);
    }

	/// <summary>
	/// Enemy-side requests always return false. The player needs MP strictly above requireMP and a
	/// spawn the counter allows, so requireMP 50 with 50 MP is refused.
	/// </summary>
	public bool AbleSummonUnit(UnitOwner unitOwner, string key) 
	{

		Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
        float currentMP = 0;
        if (unitOwner == UnitOwner.Player)
        {
            currentMP = MPGenerator.PlayerMP;
            return (currentMP > float.Parse((string)unitDef.AttributeMap["requireMP"])) && this.unitCounter.IsValidSpwan(unitDef.Key);
        }
        else
        {
            return false ;
        }
	}

    public Vector3 GetNextSpawnPosition(Definition unitDef, UnitOwner unitOwner)
    {
        
		float posX = 0 ;
		float posY = 0;
		
		float posZ = 0 ;
		// The lanes attribute is upper-cased and parsed as Lanes; its numeric value indexes
		// LANES_Position, so it must be 0 to 2.
		string laneStr = unitDef.GetAttributeValue("lanes").ToUpper() ;
		Lanes lane = (Lanes)Enum.Parse(typeof(Lanes), laneStr) ;
        
		// Random in defined value forlane index
		int rnd = UnityEngine.Random.Range(0, LANES_DIFF_Z) + 1;

		// rnd runs from 1 to 100. Player units get x 230 to 239, y of floor 0 plus the lane offset
		// plus rnd/20, and z 100 + 400 × (lane - 1) + rnd. With lane value 1 and rnd 40, y is
		// floor 0 + 50 + 2 and z is 140.
		if( unitOwner == UnitOwner.Player)
		{
			// ARMY_SPAWN_X_POINT = 240
			posX = ARMY_SPAWN_X_POINT + UnityEngine.Random.Range(-X_RANDOM, 0);

            // LANES_Position[ = {30f,50f,60f}
			posY =  this.envManager.GetStageBGPositionY(0) + LANES_Position[(int)lane] + (rnd / 20f) ;
		
			posZ = (LANES_DIFF_Z + (400 * ((int)lane - 1)))  + rnd;
        }
        else
        {
            //ENEMY_SPAWN_X_POINT = -210
			posX = ENEMY_SPAWN_X_POINT + UnityEngine.Random.Range(0, X_RANDOM);

			// LANES_Position[ = {30f,50f,60f}
			posY = envManager.GetStageBGPositionY(envManager.NumberOfFloor-1) + this.LANES_Position[(int)lane] + (rnd / 20f) + 5;

			// Enemies use the top floor plus 5 and depth 200 + 400 × (lane - 1) + rnd.
			posZ = 200 + (400 * ((int)lane - 1)) + rnd;

            // Bosses ignore rnd: y sits 10 below the lane offset and depth is fixed at 10.
            if(unitDef.GetAttributeValue("unitType")=="Boss"){
                posY = envManager.GetStageBGPositionY(envManager.NumberOfFloor-1) + this.LANES_Position[(int)lane] - 10;
                posZ = 10;
            }
        }

		return new Vector3(posX, posY, posZ) ;
    }

    public Vector3 GetSpawnPositionOnTargetFloor(Definition unitDef, UnitOwner unitOwner, int targetFloor)
    {
        Vector3 targetPosition = this.GetNextSpawnPosition(unitDef, unitOwner);
        
        // Swaps floor 0's height for the target floor's, keeping the lane and random offsets.
        targetPosition.y = targetPosition.y - this.envManager.GetStageBGPositionY(0) + this.envManager.GetStageBGPositionY(targetFloor);

        return targetPosition;
    }

    public Vector3 GetSpawnPositionOnTargetHeight(Definition unitDef, UnitOwner unitOwner, float targetHeight)
    {
        // The floor is looked up from the height, so every height on one floor gives the same
        // result.
        return this.GetSpawnPositionOnTargetFloor(unitDef, unitOwner, this.envManager.GetFloorNumberFromPositionY(targetHeight));

    }

    public string GetNextSummonUnitName(UnitOwner owner, string summonKey)
    {

        // Names are "Summon_", the side's summon count in at least two digits, "_" and the key; a
        // taken name bumps the number. With count 3 and key K, if "Summon_03_K" is taken the
        // result is "Summon_04_K".
        Dictionary<string, Character> spawnList = (owner == UnitOwner.Player) ? this.unitCounter.PlayerSpawnList : this.unitCounter.EnemySpawnList;
        int summonCount = (owner == UnitOwner.Player) ? this.unitCounter.PlayerSummonCount : this.unitCounter.EnemySummonCount;
		
        string summonName = "Summon_" + summonCount.ToString("00") + "_" + summonKey;
		int offestCountName = 0;
        while (spawnList.ContainsKey(summonName))
        {
			offestCountName = offestCountName + 1;
            summonName = "Summon_" + (summonCount+offestCountName).ToString("00") + "_" + summonKey; 
        }

        return summonName;
    }
	
    #region ResourceControl
	private string GetResourcePath (Definition unitDef , GamePlayMode playMode, UnitOwner owner ) 
	{
		// An empty style adds no segment to any path.
		return this.GetResourcePath(unitDef, playMode, owner, string.Empty);
		
	}
	
	private string GetResourcePath (Definition unitDef , GamePlayMode playMode, UnitOwner owner, string style) 
	{
		string resourcePath = null ;
        
		// redefine resource name
		string summonKey = unitDef.Key;
		// A non-null resourceName attribute replaces the definition key in the prefab path.
		if (unitDef.AttributeMap["resourceName"] != null)
		{
			summonKey = unitDef.GetAttributeValue("resourceName");
			Debug.Log("GetResourcePath summonKey = " + summonKey);
		}

		resourcePath = RESOURCE_ARMY_DIR  +  summonKey ;
		string unitType = (string)unitDef.AttributeMap["unitType"] ;			
		UnitType type = (UnitType)Enum.Parse(typeof(UnitType), unitType, true) ;
		if (type == UnitType.Hero)
		{	
            switch(playMode)
			{
			// FakePVP enemy heroes load from a "Fake/" subfolder.
			case GamePlayMode.FakePVP :
				if (owner== UnitOwner.Enemy)
				{
		           	resourcePath = RESOURCE_ARMY_DIR + style + "Fake/"  + summonKey ; 
		           	break;
		        }
		        resourcePath = RESOURCE_ARMY_DIR + style + summonKey ;
		        break;

			default :
				resourcePath = RESOURCE_ARMY_DIR + style + summonKey ;
				break ;
			}
		}
		else if (type == UnitType.SummonHero)
		{
			resourcePath = RESOURCE_ARMY_DIR + style + summonKey ;
		}
		else if (type ==  UnitType.Base)
		{
		    // Base units ignore the key and use the current level's portalResourceName.
		    Definition levelDef = Manager.LevelConfig.GetLevelSetting(LevelManager.CurrentLevel);
			resourcePath = RESOURCE_ARMY_DIR + levelDef.GetAttributeValue("portalResourceName");
		}
		else if (type == UnitType.SummonUnit || type == UnitType.EnvUnit)
		{
		resourcePath = RESOURCE_ARMY_DIR + style + summonKey ;
		}
		else
		{
			resourcePath = RESOURCE_ARMY_DIR + summonKey ;
		}
        
		// PVE enemies always load from the enemy folder, overriding every branch above, Base
		// included; key K gives "Prefabs/Creatures/Enemies/Units/K".
		if( owner == UnitOwner.Enemy && playMode == GamePlayMode.PVE ) 
		{	
	        resourcePath = RESOURCE_ENEMY_DIR + summonKey ; 
	    }

        return resourcePath ;
	}
	
	
	/*
	 * Define all resources need for load all Units in level to memory
	 * We cannot load hundreds units at the same time cos it will take time around 300 ms
	 * That is why we pre-load them one by one and instantiate only what you wanna spawn
	 * Result --> We can increase amount of spawning unit unlimited depends upon memory
	 */
	private bool UnitPreload()
	{
		// create a spawn
		this.pool = PoolManager.Pools.Create(Enum.GetName(typeof(UnitOwner), UnitOwner.Player));
	    // The pool's group object sits under this manager at zero offset and rotation.
	    this.pool.group.parent = this.transform;
	    this.pool.group.localPosition = Vector3.zero;
	    this.pool.group.localRotation = Quaternion.identity;
        
		// Create list of Definition to load Preloaded Resource from the list
		List<Definition> unitDefList = new List<Definition>();

		// Add all available Units to the list which will be used to create instances within PreloadManager
        this.preloadedUnit = new Dictionary<string, UnityEngine.Object>();

		foreach (string unitKey in availableSummonList)
		{
			if (unitKey.Equals("Lock"))
			continue ;
					
			Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(unitKey);
			unitDefList.Add(unitDef);
		}		
		
		// Add Resource to the list and make dictionary for fast access from summon procedure
		string resourcePath ;
		foreach(Definition unitDef in unitDefList )
		{
		resourcePath = this.GetResourcePath(unitDef, userProfile.GameMode, UnitOwner.Player);
            if (!this.preloadedUnit.ContainsKey(unitDef.Key))
            {
			   // A prefab already mapped under another key already has a PrefabPool, so only new
			   // prefabs get one: 10 instances over 10 frames, no culling and no instance limit.
			   bool pooled = preloadedUnit.ContainsValue(Resources.Load(resourcePath, typeof(GameObject)));
         	   this.preloadedUnit.Add(unitDef.Key, Resources.Load(resourcePath, typeof(GameObject)));
			   if (!pooled)
				{
                PrefabPool playerPool = new PrefabPool( ((GameObject)this.preloadedUnit[unitDef.Key]).transform );
                playerPool.preloadAmount = X_RANDOM ;
                playerPool.preloadFrames = X_RANDOM ;
                playerPool.cullDespawned = false;
                playerPool.limitInstances = false;
                    PoolManager.Pools[Enum.GetName(typeof(UnitOwner), UnitOwner.Player)].CreatePrefabPool(playerPool);
				}
            }
		}
		
		// In PVE, units from every wave of the current stage's level are collected without
		// duplicates and pooled in a new Enemy pool, which replaces this.pool.
		if(userProfile.GameMode == GamePlayMode.PVE)
		{
			unitDefList = new List<Definition>();
			// Select Level
            LevelConfiguration levelConfig = Manager.LevelConfig;
           
			int levelNumber = Manager.DungeonConfig.GetStageLevel(this.userProfile.CurrentDungeon, this.userProfile.CurrentStage) ;
			LevelDefinition levelDef = levelConfig.GetLevel(levelNumber);
			
			
			// From real level
			for(int i=0; i<levelDef.WaveList.Count; i++) 
			{
				WaveDefinition waveDef = (WaveDefinition)levelDef.WaveList[i];
				
				for(int j=0 ; j<waveDef.ArmyList.Count; j++)
				{
					if ( ! unitDefList.Contains( (Definition)waveDef.ArmyList[j]  )  )
					{
						unitDefList.Add((Definition)waveDef.ArmyList[j]);
					}
				}
			}
			
			// Create New Spawn Pool for Enemy Units
			pool = PoolManager.Pools.Create(Enum.GetName(typeof(UnitOwner), UnitOwner.Enemy));
		    pool.group.parent = transform;
		    pool.group.localPosition = Vector3.zero;
		    pool.group.localRotation = Quaternion.identity;
			
			foreach(Definition unitDef in unitDefList )
			{
				
				resourcePath = this.GetResourcePath(unitDef, userProfile.GameMode, UnitOwner.Enemy);

	            // Create Dictionary mapping to fast access in future
				if (!this.preloadedUnit.ContainsKey(unitDef.Key))
               	{
				   bool pooled = preloadedUnit.ContainsValue(Resources.Load(resourcePath, typeof(GameObject)));
            	   this.preloadedUnit.Add(unitDef.Key, Resources.Load(resourcePath, typeof(GameObject)));
				   if (!pooled)
				   {
	                PrefabPool playerPool = new PrefabPool( ((GameObject)this.preloadedUnit[unitDef.Key]).transform );
                playerPool.preloadAmount = X_RANDOM ;
                playerPool.preloadFrames = X_RANDOM ;
                playerPool.cullDespawned = false;
                playerPool.limitInstances = false;
                    PoolManager.Pools[Enum.GetName(typeof(UnitOwner), UnitOwner.Enemy)].CreatePrefabPool(playerPool);
				   }
               	}


			}
		}
		
       Debug.Log("Complete UnitPreload");
		return true ;
	}       
    #endregion ResourceControl


    public void UnitDead( object sender)
    {
        Debug.Log("One of unit dead : " + ((Character)sender).SummonName);

        Character deadUnit = (Character)sender;

        // The counter is reduced on every death; the win/lose state changes only while it is still
        // Normal.
        this.unitCounter.ReduceSummonCounter(deadUnit);

        if (this.playerWinLose == PlayerWinLose.Normal)
        {
            if (deadUnit.UnitOwner == UnitOwner.Player)
            {


                // The player loses when the hero or the home portal dies.
                if (deadUnit.SummonName.Equals(this.summonedHero.SummonName) || deadUnit.SummonName.Equals(KEY_PORTALA))
                {
                    this.playerWinLose = PlayerWinLose.Lose;
                    // if main unit or castle defense is dead ==> DEFEAT
                }
            }
            else
            {
                if (deadUnit.SummonName.Equals(KEY_PORTALA))
                {
                    this.playerWinLose = PlayerWinLose.Win;
                    // if main unit or castle defense is dead ==> VICTORY
                }
                else if (this.userProfile.GameMode == GamePlayMode.PVP || this.userProfile.GameMode == GamePlayMode.FakePVP)
                {
                    // In PVP and FakePVP the enemy hero's death is a win.
                    if (deadUnit.SummonName.Equals(this.summonedEnemyHero.SummonName))
                    {
                        this.playerWinLose = PlayerWinLose.Win;
                    }
                }
            }
        }
            // Runs on every death, passing whether the dead unit carried the enemy portal's name.
            this.ProcessFinishAllWave(deadUnit.SummonName.Equals(KEY_PORTALB));
    }

    
    public void ProcessFinishAllWave(bool portaDestroyed)
    {
        // A win comes when the wave resolver reports finished with one enemy entry left, or when
        // the portal fell; the remaining enemies then take lethal damage.
        if ((this.unitCounter.EnemySpawnList.Count == 1 && this.waveResolver.IsFinishWave) || portaDestroyed)
        {
            // if enemy base dead and all enemy in field is dead ==> VICTORY
            this.playerWinLose = PlayerWinLose.Win;
                        
            this.KillAllEnemy();

        }

        this.winLoseHandler(this);
    }

    
    public void ProcessTimeUp()
    {
        this.playerWinLose = PlayerWinLose.Draw;
    }

    public PlayerWinLose CheckWinLose()
    {
        return this.playerWinLose;
    }

    public void StopWaveResolver()
    {
        if (this.waveResolver != null)
        {
            this.waveResolver.enabled = false;
        }
    }

    public void GameFinish()
    {
        // GAME_OVER goes to every PlayMaker FSM; the hero then gets VICTORY only on Win, so a Draw
        // plays DEFEAT.
        PlayMakerFSM.BroadcastEvent("GAME_OVER");
        this.StopWaveResolver();
        if (this.summonedHero != null)
        {
            if (this.playerWinLose == PlayerWinLose.Win)
            {
                this.summonedHero.Fsm.SendEvent("VICTORY");
            }
            else
            {
                this.summonedHero.Fsm.SendEvent("DEFEAT");
            }
        }
    }

    /*
     * Case Quit : Kill All Enemy
     */
    public void KillAllEnemy()
    {
        
        // Loops over a copy of the keys so the dictionary can change during the loop without
        // breaking enumeration; Base units are spared and the rest take 10000 damage.
        List<string> spawnList = new List<string>(this.unitCounter.EnemySpawnList.Keys);
        foreach( string spawn in spawnList )
        {
            if (this.unitCounter.EnemySpawnList[spawn].UnitType != UnitType.Base)
            {
                this.unitCounter.EnemySpawnList[spawn].DealDamage(10000);
            }
        }
        
    }

    public void BroadcastWinLoseEvent(UnitOwner unitOwner, PlayerWinLose winLose)
    {
        Dictionary<string, Character> spawnList = new Dictionary<string, Character>();
        // Player side: the given result is stored, ordinary units get VICTORY on Win or Draw and
        // DEFEAT otherwise, and the hero and Base units get GO_TO_HELL only on Lose.
        if (unitOwner == UnitOwner.Player)
        {
            this.playerWinLose = winLose ;
            spawnList = this.unitCounter.PlayerSpawnList;
            foreach (KeyValuePair<string, Character> item in spawnList)
            {
                if (item.Value != this.summonedHero && item.Value.UnitType != UnitType.Base)
                { // skip hero and portal
                    if (this.playerWinLose == PlayerWinLose.Win || playerWinLose == PlayerWinLose.Draw)
                    {
                        item.Value.Fsm.SendEvent("VICTORY");
                    }
                    else
                    {
                        item.Value.Fsm.SendEvent("DEFEAT");
                    }
                }
                else if (winLose == PlayerWinLose.Lose && item.Value != null)
                {
                    item.Value.Fsm.SendEvent("GO_TO_HELL");
                }

            }
        }
        else
        {
            // Enemy side: the stored result is left as it is; ordinary units get VICTORY on Win or
            // Draw and DEFEAT otherwise, while Base units get nothing on Win or Draw and
            // GO_TO_HELL otherwise.
            spawnList = this.unitCounter.EnemySpawnList;

            foreach (KeyValuePair<string, Character> item in spawnList)
            {
                if (item.Value.UnitType != UnitType.Base)
                {
                    if (winLose == PlayerWinLose.Win || winLose == PlayerWinLose.Draw)
                    {
                        item.Value.Fsm.SendEvent("VICTORY");
                    }
                    else
                    {
                        item.Value.Fsm.SendEvent("DEFEAT");
                    }
                }
                else
                {
                    if (winLose == PlayerWinLose.Win || winLose == PlayerWinLose.Draw)
                    {
                        continue;
                    }
                    else
                    {
                        item.Value.Fsm.SendEvent("GO_TO_HELL");
                    }
                }

            }
        }
    }

    /// <summary>
    /// Reads and writes isSummonedFinish; setting it true before Start skips preload and every
    /// initial spawn.
    /// </summary>
    public bool IsSummonedHero
    {
        get
        {
            return this.isSummonedFinish;
        }
        set
        {
            this.isSummonedFinish = value;
        }
    }
    public Hero SummonedHero
    {
        get
        {
            return summonedHero;
        }
        set
        {
            this.summonedHero = value;
        }
    }
    public Hero SummonedEnemyHero
    {
        get
        {
            return this.summonedEnemyHero;
        }
        set
        {
            this.summonedEnemyHero = value;
        }
    }
    public List<string> AvailableSummonList
    {

        get
        {
            return this.availableSummonList;
        }
        set
        {
            this.availableSummonList = value;
        }
    }
    public Character HomePortal
    {
        get
        {
            return this.homePortal;
        }
        set
        {
            this.homePortal = value;
        }
    }
    public Character EnemyPortal
    {
        get
        {
            return this.enemyPortal;
        }
        set
        {
            this.enemyPortal = value;
        }
    }
    public ProgressBar ProgressBar
    {
        get
        {
            return this.progressBar;
        }
        set
        {
            this.progressBar = value;
        }
    }
    public void HandleRequestSummonUnit(byte eventCode, Hashtable evData) 
    {
    }

}// end class
