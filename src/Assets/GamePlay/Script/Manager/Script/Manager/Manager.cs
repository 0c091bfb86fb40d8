/*
 * Acts as the game's static service locator. Each static property fetches or creates one manager
 * or configuration component on a single persistent Manager object, calling LoadManager first so
 * instance exists. LoadManager reuses a scene object named "Manager" or instantiates the Manager
 * prefab from Resources. Awake registers the object as instance and caches seven configurations
 * right away. In InitScene it also seeds default profiles on first run, then loads the Title
 * scene. Store-dependent version strings and a debug level picker sit alongside.
 */
using UnityEngine;
using Muneris;
using System.Linq;
using System;

public class Manager : MonoBehaviour {
	
	/// <summary>
	/// Set by Awake or by LoadManager; each accessor dereferences it right after LoadManager, so a
	/// Manager object must be findable or the prefab must load.
	/// </summary>
	private static Manager instance;
	
	//UI Component
	private static AudioManager audioManager;
	private static SceneManager sceneManager;
	private static PanelManager panelManager;
	private static PopupManager popupManager;
	private static DramaDirector dramaDirector;
	/// <summary>
	/// Each cached field is filled on its first access and reused afterwards. A lookup that finds
	/// nothing leaves it null, so the search runs again on the next access.
	/// </summary>
	private static M3Wrapper m3Wrapper;
	
	//Definition Subjects
	private static UserProfileManager userProfileMgr;
	private static DailyRewardManager dailyRewardManager;
	private static AchievementManager achManager;
	private static AchievementConfiguration achConfig;
	private static VersionControl versionControl;
	private static GameConfiguration gameConfig;
	private static LevelConfiguration levelConfig;
	private static EnvUnitConfiguration envUnitConfig;
	private static ArmyUnitConfiguration armyUnitConfig;
	private static SpecialAttackConfiguration spConfig;
	private static ItemConfiguration itemConfig;
	private static DungeonConfiguration dungeonConfig;
	private static PackageConfiguration packageConfig;
	private static GiftConfiguration giftConfig;
	private static PopupConfiguration popupConfig;
	private static TutorialConfiguration tutorialConfig;
	private static StoryboardConfiguration storyboardConfig;
	
	//gameplay
	private static UpgradeManager upgradeManager;
	
	// for setting the Stage
	private int lastTouchLevel;
	/// <summary>
	/// Debug panel state used only by OnGUI2.
	/// </summary>
	private bool showLevels;
	private bool showLanguage;
	
	/// <summary>
	/// Version returns one of these three strings according to CurrentStore.
	/// </summary>
	private static string version_google = "v1.0.0 (G)";
	private static string version_amazon = "v1.0.7 (A)";
	private static string version_itunes = "v1.0.0 (I)";
	
	public const string PACKAGE_ID = "com.tortalin.google.catdefense";
	public const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
	public enum Store {
		ITunes,
		Google,
		Amazon
	};
	
	/// <summary>
	/// Holds a Store member name as a string. Version and M3Wrapper.onPurchaseFailed compare it
	/// with Enum.GetName output, so the spelling and case must match exactly, for example "Google"
	/// and not "google".
	/// </summary>
	public static string CurrentStore = "Google";
	
	/// <summary>
	/// "ITunes" selects the iTunes string and "Google" the Google string; any other value, null
	/// included, gets the Amazon string.
	/// </summary>
	public static string Version {
		get {
			if( CurrentStore == System.Enum.GetName(typeof(Store), Store.ITunes) ) {
				return version_itunes;
			} else if( CurrentStore == System.Enum.GetName(typeof(Store), Store.Google) ) {
				return version_google;
			} else {
				return version_amazon;
			}
		}
	}
	
	/// <summary>
	/// AddComponent creates a new AudioManager on first access instead of looking for one;
	/// SceneManager and UpgradeManager follow the same pattern.
	/// </summary>
	public static AudioManager Audio {
		get {
			if (audioManager == null) {
				LoadManager ();
				audioManager = instance.gameObject.AddComponent<AudioManager> ();
			}
			return audioManager;
		}
	}
	
	public static SceneManager SceneManager {
		get {
			if (sceneManager == null) {
				LoadManager ();
				sceneManager = instance.gameObject.AddComponent<SceneManager> ();
			}
			return sceneManager;
		}
	}
	
	/// <summary>
	/// GetComponent searches only the Manager object itself, so PanelManager, PopupManager,
	/// DramaDirector and M3Wrapper must sit on that root object, not on a child.
	/// </summary>
	public static PanelManager PanelManager {
		get {
			if (panelManager == null) {
				LoadManager ();
				panelManager = instance.gameObject.GetComponent<PanelManager> ();
			}
			return panelManager;
		}
	}
	
	public static PopupManager PopupManager {
		get {
			if (popupManager == null) {
				LoadManager ();
				popupManager = instance.gameObject.GetComponent<PopupManager> ();
			}
			return popupManager;
		}
	}
	
	public static DramaDirector DramaDirector {
		get {
			if (dramaDirector == null) {
				LoadManager ();
				dramaDirector = instance.gameObject.GetComponent<DramaDirector> ();
			}
			return dramaDirector;
		}
	}
	
	public static M3Wrapper M3Wrapper 
	{
		get {
			if (m3Wrapper == null)
			{
				LoadManager();
				m3Wrapper = instance.gameObject.GetComponent<M3Wrapper>();
	     	}
			return m3Wrapper;
		}
	}
	
	/// <summary>
	/// GetComponentInChildren searches the Manager object and then its children, so the profile
	/// manager and the configuration components may live on child objects.
	/// </summary>
	public static UserProfileManager UserProfileManager {
		get {
			if (userProfileMgr == null) {
				LoadManager ();
				userProfileMgr = instance.gameObject.GetComponentInChildren<UserProfileManager> ();
			}
			return userProfileMgr;
		}
	}
	
	public static DailyRewardManager DailyRewardManager {
		get {
			if( dailyRewardManager == null ) {
				LoadManager();
				dailyRewardManager = instance.gameObject.GetComponentInChildren<DailyRewardManager>();
			}
			return dailyRewardManager;
		}
	}
	
	public static AchievementManager AchManager {
		get {
			if (achManager == null) {
				LoadManager();
				achManager = instance.gameObject.GetComponentInChildren<AchievementManager>();
			}
			return achManager;
		}
	}
	
	public static AchievementConfiguration AchConfig {
		get {
			if (achConfig == null)
			{
				LoadManager();
				achConfig = instance.gameObject.GetComponentInChildren<AchievementConfiguration>();
			}
			return achConfig;
		}
	}
	
	public static VersionControl VersionControl {
		get {
			if (versionControl == null) {
				LoadManager();
				versionControl = instance.gameObject.GetComponentInChildren<VersionControl>();
			}
			return versionControl;
		}
	}
	
	public static GameConfiguration GameConfig {
		get {
			if( gameConfig == null ) {
				LoadManager();
				gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration>();
			}
			return gameConfig;
		}
	}
	
	public static LevelConfiguration LevelConfig {
		get {
			if( levelConfig == null ) {
				LoadManager();
				levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration>();
			}
			return levelConfig;
		}
	}
	
	public static EnvUnitConfiguration EnvUnitConfig {
		get {
			if( envUnitConfig == null ) {
				LoadManager();
				envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
			}
			return envUnitConfig;
		}
	}
	
	public static ArmyUnitConfiguration ArmyUnitConfig {
		get {
			if( armyUnitConfig == null ) {
				LoadManager();
				armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
			}
			return armyUnitConfig;
		}
	}
	
	public static SpecialAttackConfiguration SpConfig {
		get {
			if( spConfig == null ) {
				LoadManager();
				spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
			}
			return spConfig;
		}
	}
	
	public static ItemConfiguration ItemConfig {
		get {
			if( itemConfig == null ) {
				LoadManager();
				itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration>();
			}
			return itemConfig;
		}
	}
	
	public static DungeonConfiguration DungeonConfig {
		get {
			if( dungeonConfig == null ) {
	  			LoadManager();
	  			dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration>();
	  		}
	  		return dungeonConfig;
	  	}
	}
	
	public static PackageConfiguration PackageConfig {
		get {
			if( packageConfig == null ) {
	  			LoadManager();
	  			packageConfig = instance.gameObject.GetComponentInChildren<PackageConfiguration>();
	  		}
	  		return packageConfig;
	  	}
	}
	
	public static GiftConfiguration GiftConfig {
		get {
			if( giftConfig == null ) {
				LoadManager();
				giftConfig = instance.gameObject.GetComponentInChildren<GiftConfiguration>();
			}
			return giftConfig;
		}
	}
	
	public static PopupConfiguration PopupConfig {
		get {
			if( popupConfig == null ) {
				LoadManager();
				popupConfig = instance.gameObject.GetComponentInChildren<PopupConfiguration>();
			}
			return popupConfig;
		}
	}
	
	public static TutorialConfiguration TutorialConfig {
		get {
			if( tutorialConfig == null ) {
				LoadManager();
				tutorialConfig = instance.gameObject.GetComponentInChildren<TutorialConfiguration>();
			}
			return tutorialConfig;
		}
	}
	
	public static StoryboardConfiguration StoryboardConfig {
		get {
			if( storyboardConfig == null ) {
				LoadManager();
				storyboardConfig = instance.gameObject.GetComponentInChildren<StoryboardConfiguration>();
			}
			return storyboardConfig;
		}
	}
	
	public static UpgradeManager UpgradeManager {
		get {
			if (upgradeManager == null) {
				LoadManager();
				upgradeManager = instance.gameObject.AddComponent<UpgradeManager>();
			}
			return upgradeManager;
		}
	}
	
	/// <summary>
	/// Does nothing once instance is set; the accessors call it on every cache miss without extra
	/// cost.
	/// </summary>
	public static void LoadManager () {
		if (instance == null) {
			GameObject managerGO = GameObject.Find("Manager");
			if (managerGO == null) {
				// Instantiate runs the prefab's Awake, which already sets instance; the
				// GetComponent call below then assigns the same component.
				managerGO = (GameObject)Instantiate(Resources.Load("Prefabs/Core/Manager", typeof (GameObject)));
				instance = managerGO.GetComponent<Manager>();
			} else {
				instance = managerGO.GetComponent<Manager>();
			}
		}
	}
	
	// Use this for initialization
	void Awake () {
		// Overwrites any earlier instance, so the latest Manager to wake becomes the one all
		// accessors use.
		instance = this;
		// These seven configurations are resolved at wake time; the remaining ones stay lazy until
		// their property is first read.
		gameConfig = instance.gameObject.GetComponentInChildren<GameConfiguration>();
		levelConfig = instance.gameObject.GetComponentInChildren<LevelConfiguration>();
		envUnitConfig = instance.gameObject.GetComponentInChildren<EnvUnitConfiguration>();
		armyUnitConfig = instance.gameObject.GetComponentInChildren<ArmyUnitConfiguration>();
		spConfig = instance.gameObject.GetComponentInChildren<SpecialAttackConfiguration>();
		itemConfig = instance.gameObject.GetComponentInChildren<ItemConfiguration>();
		dungeonConfig = instance.gameObject.GetComponentInChildren<DungeonConfiguration>();
		
		if (Application.loadedLevelName.Equals("InitScene")) {
			// Lets the game keep updating while the application is not focused.
			Application.runInBackground = true;
			// A missing "SelectedHero" key marks the first run. Only then are the layout chosen,
			// the three hero profiles restored and the game config reset.
			if (!PlayerPrefs.HasKey("SelectedHero")) {
				// A diagonal of at least six inches selects the tablet layout; smaller screens get
				// PhoneLeft.
				if(IsTabLet(6f)) {
					UserProfileManager.LayoutSetting = UILayout.Tablet01;
				} else {
					UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
				}
				UserProfileManager.RestoreDefaultProfile("Hero1");
				UserProfileManager.RestoreDefaultProfile("Hero2");
				UserProfileManager.RestoreDefaultProfile("Hero3");
				UserProfileManager.RestoreGameConfig();
			}
			// InitScene only bootstraps the game and hands control to Title.
			SceneManager.LoadScene(Scene.Title);
		}
		Debug.Log (DateTime.Now.ToString ("MM/dd/yyyy"));
		// Keeps this object, and every component the accessors found or added on it, alive across
		// scene loads, so the static references stay valid.
		DontDestroyOnLoad (this);
		
	}
	
	public bool IsTabLet(float tabletInch) {
		// Diagonal in inches is the pixel diagonal divided by dpi. For 1920x1080 at 320 dpi:
		// sqrt(4852800) ≈ 2202.9 pixels, / 320 ≈ 6.88 inches, which passes the 6-inch test.
		float screenSize = Mathf.Sqrt( Screen.width*Screen.width+Screen.height*Screen.height) / Screen.dpi;
		Debug.Log("Screen.width :" + Screen.width + " Screen.dpi : " + Screen.dpi + " IsTabLet :" + screenSize);
		// Screen.dpi is 0 when the platform cannot report it; the dpi > 0 test makes that case
		// count as not a tablet.
		return (Screen.dpi > 0 && screenSize >= tabletInch);
	}
	
	/// <summary>
	/// Immediate-mode debug panel: a toggle for the level grid, a coin button, and one button per
	/// stage that jumps the selected profile there. GUI calls like these work only during a GUI
	/// event.
	/// </summary>
	public void OnGUI2() {
		string text;
		
		if(!showLevels) {
			text = "Shows Levels";
		}
		else {
			text = "Hide Levels";
		}
		
		if(showLevels) {
			// With levels hidden the colour alpha is 0, so the buttons drawn after this point are
			// invisible but can still be clicked.
			GUI.color = new Color(0,0,0, 1);
		} else {
			GUI.color = new Color(0,0,0, 0);
		}
		
		if(GUI.Button (new Rect(Screen.width/2 + 10, 10, 150, 30), text)) {
			showLevels = !showLevels;
		}
		
		if (GUI.Button (new Rect (200, 50, 150, 30), "+5000")) {
			// Adds 5000 coins to the selected profile in memory; nothing is saved at this point.
			UserProfileManager.GetSelectedProfile().Coins += 5000;
		}
		
		if(!showLevels) {
			return;
		}
		
		Vector2 startPoint;
		
		startPoint = new Vector2 (Screen.width / 2 - 225, 50);
		
		UserProfile userProf = UserProfileManager.GetSelectedProfile();
		
		GUI.Label(new Rect(110, 10, 200, 20), "Dungeon :" + userProf.CurrentDungeon);
		if (userProfileMgr != null && userProfileMgr.GetSelectedHero () != null) {
			GUI.Label(new Rect(Screen.width-150, 10, 200, 20), "Selected Hero:" + userProfileMgr.GetSelectedHero());
		}
		
		if(lastTouchLevel != -1) {
			GUI.Label(new Rect(Screen.width/2 - 150, 10, 150, 40), "Confirm to level "+lastTouchLevel+"?\ntap again to confirm");
		}
		
		int totalStages = Manager.LevelConfig.DefParser.GetTotalChildren();
		int totalDungeons = Manager.DungeonConfig.GetTotalDungeons();
		
		for( int i_dungeon = 0; i_dungeon < totalDungeons; i_dungeon++ ) {
			// getDungeonSetting is called with i_dungeon + 1, so it is addressed from 1 while the
			// loop counts from 0.
			Definition dungeonDef = Manager.DungeonConfig.getDungeonSetting(i_dungeon+1);
			Definition stageLevels = (Definition)dungeonDef.ChildObjectMap["levelConfig"];
			if( stageLevels != null ) {
				int cnt = 0;
				// The level attributes are read by the keys "1" to n, where n is the attribute
				// count, so the keys must be consecutive from 1. Each value parses to the level
				// number shown on the button.
				for ( int i_level = 1; i_level < (stageLevels.AttributeMap.Keys.Count) + 1; i_level++ ) {
					int level = int.Parse( (string)stageLevels.AttributeMap[i_level.ToString()] );
					
					// Ten buttons per row, 45 pixels apart, with each dungeon starting two rows
					// below the previous one. For the 13th level (cnt 12) of the second dungeon:
					// column 2, row 1 + 2 = 3, so y = 50 + 135 = 185.
					if(GUI.Button (new Rect(startPoint.x+45*(cnt%10), startPoint.y+45*(cnt/10 + i_dungeon*2), 40, 40), "Lv " + level)) {
						userProf.CurrentDungeon = i_dungeon+1;
						userProf.CurrentStage = i_level;
						this.lastTouchLevel = level;
						
						// The new dungeon and stage are saved at once, so the jump survives a
						// restart.
						userProfileMgr.GetSelectedProfile().SaveUserProfile();
					}
					cnt++;
				}
			}
		}
	}
}
