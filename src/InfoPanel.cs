/*
 * Shows an info panel and, in PVE mode, a preview of the current stage's enemies. Start indexes
 * the named child anchors under enemyPosTrans and reads the selected profile's dungeon and stage
 * to get a LevelDefinition. In PVE it then spawns frozen, idle enemies on the anchors that level
 * lists and picks a floor sprite by stage level. setupInfo fills the name, description and icon
 * from a Definition, and showInfo slides the panel between two positions with one TweenPosition,
 * which the close button toggles.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoPanel : MonoBehaviour {
	#region Inspector Variables

	[SerializeField]
	private UILabel objectName;

	[SerializeField]
	private UILabel objectDesc;

	[SerializeField]
	private UISprite image;

	[SerializeField]
	private UISprite imageBG;

	[SerializeField]
	private UIButtonEventDispatcher closeButtonDispatcher;
	[SerializeField]
	private UIImageButton closeButton;

	[SerializeField]
	private tk2dSprite backGround;
	
	[SerializeField]
	private UISprite mapBackGround;

	[SerializeField]
	private Transform enemyBG;

	[SerializeField]
	private Transform enemyPosTrans;

	[SerializeField]
	private TweenPosition panelTween;

	[SerializeField]
	private Vector3 showInfoPos;

	[SerializeField]
	private Vector3 hideInfoPos;

	#endregion Inspector Variables
	#region Other Variables

	private Dictionary<string, Transform> enemyPosDict;

	private UserProfile currentProfile;

	private LevelDefinition levelDef;

	private bool isShowingInfo;

	private static string[] mapName = {"gra_map01","gra_map02","gra_map03"};
	#endregion Other Variables

	// Use this for initialization
	void Start () {
		enemyPosDict = new Dictionary<string, Transform>();

		// GetComponentsInChildren returns enemyPosTrans itself as well as every descendant, so the
		// root is skipped below; two children with the same name make Dictionary.Add throw.
		Transform[] transfroms = enemyPosTrans.gameObject.GetComponentsInChildren<Transform>();

		for(int i=0; i < transfroms.Length;++i){
			if(transfroms[i] != enemyPosTrans)
				enemyPosDict.Add(transfroms[i].name, transfroms[i]);
		}

		isShowingInfo = false;

		currentProfile = Manager.UserProfileManager.GetSelectedProfile();

		// The dungeon config turns the profile's dungeon and stage into a level number, which keys
		// the LevelConfig lookup; changeBackground repeats the same stage-level lookup.
		levelDef = Manager.LevelConfig.GetLevel(Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage));

		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){
			setupDisplayEnemy();
			changeBackground();
		}
		if(closeButtonDispatcher != null){
			closeButtonDispatcher.ClickHandler += new UIButtonEventDispatcher.EventHandler(HandleCloseButtonClick);
		}



	}

	#region Other Methods

	public void setupDisplayEnemy(){
		foreach(KeyValuePair<string, Transform> pair in enemyPosDict){
			// Only anchors whose name is a key in the level's DisplayEnemy get a unit, and the
			// value is used both as the unit's internal key and as the spawned object's name.
			if(levelDef.DisplayEnemy.ContainsKey(pair.Key)){
				string displayName = levelDef.DisplayEnemy[pair.Key];
				
				Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey( displayName );

				GameObject enemyObject = EnemySpawn(displayName, unitDef, pair.Value.position);
				// Setting the parent keeps the world position from EnemySpawn, and the scale is
				// then reset to one relative to the anchor, replacing the scale EnemySpawn set.
				enemyObject.transform.parent = pair.Value;
				enemyObject.transform.localScale = Vector3.one;
				
				Character enemyCharacter = enemyObject.GetComponentInChildren<Character>();
				if(enemyCharacter != null){
					enemyCharacter.CharAnimation.animationName = "Idle";
					enemyCharacter.CharAnimation.useAnimationName = true;
					enemyCharacter.CharAnimation.loop = true;
					enemyCharacter.CharAnimation.state.SetAnimation( enemyCharacter.CharAnimation.animationName, true );
				}
				
			}
		}
	}

	/// <summary>
	/// The tab picks the icon backdrop colour, and any tab other than Ally or Skill is treated as
	/// an item. Each text or icon is replaced only when its attribute exists, so a missing
	/// attribute leaves the previous definition's value showing.
	/// </summary>
	public void setupInfo(SelectionTab currentTab, Definition def){
		if(currentTab == SelectionTab.Ally){
			imageBG.color = UpgradeManager.COLOR_UNIT_ICON;
		}else if(currentTab == SelectionTab.Skill){
			imageBG.color = UpgradeManager.COLOR_SKILL_ICON;
		}else{
			imageBG.color = UpgradeManager.COLOR_ITEM_ICON;
		}
		
		Localization loc = Localization.instance;
		if (def.GetAttributeValue("name") != null)
		{
			objectName.text = loc.Get(def.GetAttributeValue("name"));
		}

		if (def.GetAttributeValue("Description") != null)
		{
			objectDesc.text = loc.Get(def.GetAttributeValue("Description"));
		}
		
		if (def.GetAttributeValue("icon") != null)
		{
			image.spriteName = def.GetAttributeValue("icon");
			image.MakePixelPerfect();
		}
	}

	public void showInfo(bool bShow){
		// isShowingInfo holds the requested state rather than the finished one, so a repeated
		// request returns early even while the tween is still running.
		if(isShowingInfo == bShow)
			return;
		
		panelTween.enabled = false;
		
		isShowingInfo = bShow;
		
	    	if(isShowingInfo){
			panelTween.to = showInfoPos;
		}
		else{
			panelTween.to = hideInfoPos;
		}
		
		// Starting from the current local position lets a reversal mid-slide continue from where
		// the panel is; Reset and then enabling restarts the tween with the new from and to.
		panelTween.from = this.transform.localPosition;
		panelTween.Reset();
		panelTween.enabled = true;
		// When the tween ends, it calls FinishPanelShow on this GameObject by name.
		panelTween.eventReceiver = this.gameObject;
		panelTween.callWhenFinished = "FinishPanelShow";
	}

	public void FinishPanelShow(){
		if(closeButtonDispatcher != null){
			
		}
	}

	public void HandleCloseButtonClick(GameObject sender)
	{
		showInfo(!isShowingInfo);
	}

	private string GetEnemyResourcePath(Definition unitDef)
	{
		return "Prefabs/Creatures/Enemies/Units/" + unitDef.Key;
	}

	public GameObject EnemySpawn(string spawnName, Definition unitDef, Vector3 position)
	{
		string resourcePath = GetEnemyResourcePath(unitDef);
		GameObject enemyObject = null;
		try
		{
			// If the prefab is missing, Resources.Load yields null and Instantiate throws
			// ArgumentException; the catch logs it and the method returns null.
			enemyObject = (GameObject)Instantiate( Resources.Load(resourcePath, typeof(GameObject)) );
			enemyObject.name = spawnName;

			// The spawned unit is frozen, its PlayMaker FSM is disabled and its HUD child is
			// destroyed, leaving a display-only model.
			enemyObject.GetComponentInChildren<Character>().TriggerFreezeUnit(true);
			enemyObject.GetComponentInChildren<PlayMakerFSM>().enabled = false;

			enemyObject.transform.position = position;
			enemyObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.001f);
			Destroy(enemyObject.transform.Find("HUD").gameObject);
		}
		catch (System.ArgumentException exp)
		{
			Debug.Log( "** EXCEPTION " + exp.Message + "\n" + unitDef.AttributeMap[ "unitType" ] + "\nResource load: " + resourcePath );
		}
		return enemyObject;
	}

	private void changeBackground(){
		// Stage levels map to floors in bands: up to 20 uses map01 sliced, 21 to 40 uses map02
		// tiled, and anything higher uses map03 sliced. For example, level 35 gives map02_floor.
		int stageLevel = Manager.DungeonConfig.GetStageLevel( currentProfile.CurrentDungeon, currentProfile.CurrentStage );

		if(stageLevel <= 20){
			mapBackGround.spriteName = "map01_floor";
			mapBackGround.type = UISprite.Type.Sliced;
		}else if(stageLevel > 20 && stageLevel <=40){
			mapBackGround.spriteName = "map02_floor";
			mapBackGround.type = UISprite.Type.Tiled;
		}else{
			mapBackGround.spriteName = "map03_floor";
			mapBackGround.type = UISprite.Type.Sliced;
		}
	}
	#endregion Other Methods
}
