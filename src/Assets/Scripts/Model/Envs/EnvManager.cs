/*
 * Builds the multi-floor stage for the current level and answers geometry questions about it.
 * Start reads the level's configuration, then sizes the StageBG collider and stage bounds from the
 * floor count. It then instantiates one background prefab per floor, linking their staircases,
 * starts the level's music and raises OnStageSetupFinished. The per-floor heights gathered while
 * loading backgrounds drive every floor-position query, so those queries hold only after Start has
 * loaded the backgrounds. Static copies of the bounds let BoundVectorInMap clamp positions without
 * an instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnvManager : MonoBehaviour
{
	public const int STAGE_BOUNDARY_OFFSET = -1;

	public const float FLOOR_HEIGHT = 260;
	public const float FLOOR_WIDTH = 720;
	public const float FLOOR_STAIRCASE_WIDTH = 200;

	public const float HUD_HEIGHT = 110;
	public const float HUD_HEIGHT_TABLET = 0;
	public const float CONTROL_UI_HEIGHT = 158;
	public const float CONTROL_UI_HEIGHT_TABLET = 300;

	const float STAGE_OFFSET_Y = 50f;
	const float DEFAULT_FLOOR_GAP = 50f;

	const string KEY_STAGE_BG = "stageBackground";
	const string KEY_STAGE_WALL = "stageWall";
	const string KEY_STAGE_FLOOR = "stageFloor";
	const string RESOURCE_STAGE_BG_DIR = "Prefabs/BG/";
	const string KEY_STAGE_BGM = "stageBGM";
	const string RESOURCE_STAGE_BGM_DIR = "Sound/BGM/battle/";
	const string RESOURCE_PVP_STAGE_BGM = "SavageThor_gameplay1";
	const string RESOURCE_TUTORIAL_BGM = "SavageThor_upgrade";

	GameObject bgParent;

	LevelConfiguration levelConfig;
	int currentLevel;
	string stageBGM;


	/// <summary>
	/// Static copies of the bound's left and right x edges, written by SetupStageBound so the
	/// static BoundVectorInMap can clamp without an EnvManager reference; whichever instance ran
	/// setup last sets them.
	/// </summary>
	static float bgBoundMax;
	static float bgBoundMin;

	Rect bgBound = new Rect();

	/// <summary>
	/// Collider heights of each loaded floor in load order; filled by LoadStageBG and summed by the
	/// floor-position helpers.
	/// </summary>
	List<float> floorsHeight;

	float floorGap;

	float floorOffsetY;

	int numFloor;

	public event GameDelegate.VoidDelegate OnStageSetupFinished;

	bool isFinishLoad;
	public bool IsFinishLoad{
		get{ return isFinishLoad; }
		set {isFinishLoad = value;}
	}

	public Rect BgBound{
		get{
			return bgBound;
		}
		set {
			bgBound = value;
		}
	}

	public float FloorOffsetY{
		get{return floorOffsetY;}
	}

	public int NumberOfFloor{
		get{return numFloor;}
	}

	// Use this for initialization
	public void Start ()
	{
		levelConfig = Manager.LevelConfig;

		currentLevel = LevelManager.CurrentLevel;

		Definition levelSetting = levelConfig.GetLevelSetting(currentLevel);
		stageBGM = levelSetting.GetAttributeValue(KEY_STAGE_BGM);

		bgParent = GameObject.Find("StageBG");

		SetupStageBound();
		LoadStageBG();
		LoadStageBGM();
		// The flag and event come last so listeners find floors, bounds and floorsHeight already
		// populated.
		isFinishLoad = true;

		if(OnStageSetupFinished != null){
			OnStageSetupFinished();
		}
	}

	void SetupStageBound(){
		// One floor per StageBackgrounds entry. Example with three floors: the height is (260 +
		// 50) * 3 = 930 and the width 1120. The collider center sits at y = 465, so its bottom
		// rests at y = 0, and bgBound spans x from -560 to 560.
		numFloor = levelConfig.GetLevel(currentLevel).StageBackgrounds.Count;
		floorGap = DEFAULT_FLOOR_GAP;
		Debug.Log("floorGap - " + floorGap);
		
		bgParent = GameObject.Find("StageBG");

		Vector3 size = Vector3.zero;
		size.x = 1120f;
		size.y = (FLOOR_HEIGHT + floorGap)*numFloor;

		BoxCollider bgcollider = bgParent.GetComponent<BoxCollider>();
		bgcollider.size = size;
		bgcollider.center = new Vector3(0, bgcollider.size.y/2, 0);
		// Width and height are set before center because Rect.center places the rectangle using
		// its current size.
		bgBound.width = bgcollider.size.x;
		bgBound.height = bgcollider.size.y;
		bgBound.center = bgcollider.center;

		bgBoundMin = bgBound.x;
		bgBoundMax = bgBound.xMax;
	}

	/// <summary>
	/// Sums each floor's height plus the gap; floorsHeight is created in LoadStageBG, so this
	/// cannot run before it.
	/// </summary>
	public float GetStageHeight(){
		float stageHeight = 0;

		for(int i = 0; i < floorsHeight.Count; ++i){
			stageHeight += floorsHeight[i] + floorGap;
		}
		return stageHeight;
	}

	/// <summary>
	/// Base y of a floor is the heights and gaps of all floors below it plus STAGE_OFFSET_Y. With
	/// each floor 260 high and a gap of 50, floor 0 sits at 50, floor 1 at 360 and floor 2 at 670.
	/// Only indices below floorNumber are read, so LoadStageBG can place floor i before adding its
	/// height.
	/// </summary>
	public float GetStageBGPositionY(int floorNumber){
		float offsetPosY = 0;
		for(int i = 0; i < floorNumber; ++i){
			offsetPosY += floorsHeight[i] + floorGap;
		}
		return offsetPosY + STAGE_OFFSET_Y;
	}

	/// <summary>
	/// Inverse of GetStageBGPositionY: counts the floor tops at or below positionY. With the
	/// numbers above, y = 400 passes the first boundary at 360 but not the second at 670, giving
	/// floor 1; anything below 360 gives floor 0.
	/// </summary>
	public int GetFloorNumberFromPositionY(float positionY){
		int posFloorNumber = 0;
		float offsetFloor = STAGE_OFFSET_Y;
		for(int i = 0; i < floorsHeight.Count; ++i){
			offsetFloor += floorsHeight[i] + floorGap;
			if(offsetFloor <= positionY){
				posFloorNumber = i + 1;
			}
			else{
				break;
			}
		}

		return posFloorNumber;
	}

	public Vector3 GetPositionOnTargetFloor(Vector3 origPos, int targetFloor){
		Vector3 pos = Vector3.zero;
		pos.x = origPos.x;
		pos.z = origPos.z;
		int floorNumber = GetFloorNumberFromPositionY(origPos.y);
		// Keeps the height above the current floor's base. Example: y = 400 on floor 1 (base 360)
		// moved to floor 2 (base 670) becomes 710.
		pos.y = origPos.y - GetStageBGPositionY(floorNumber) + GetStageBGPositionY(targetFloor);
		return pos;
	}

	void LoadStageBG(){
		LevelDefinition levelDef = levelConfig.GetLevel(currentLevel);

		floorsHeight = new List<float>();

		string bgKey, backgroudResourcePath = null;

		string key;
		try{	
			Staircase exitFloorStairCase = null;
			for(int i = 0; i < numFloor; ++i){
				// Keys run stageFloor00, stageFloor01 and so on; a missing key stops loading
				// there, leaving later floors unbuilt and floorsHeight short.
				key = "stageFloor" + i.ToString("00");
				if(levelDef.StageBackgrounds.ContainsKey(key)){
					Debug.Log("LoadStageBG - " + levelDef.StageBackgrounds[key]);
					bgKey = levelDef.StageBackgrounds[key];
					backgroudResourcePath = RESOURCE_STAGE_BG_DIR + bgKey;
				}
				else{
					Debug.LogError("** Stage Floor Key Naming Error ");
					Debug.Log("Fail to load Stage Floor : stageFloor" + i.ToString("00"));
					return;
				}
				
				GameObject backgroundPrefab = (GameObject) Instantiate(Resources.Load(backgroudResourcePath, typeof(GameObject)));
				
				backgroundPrefab.transform.parent = bgParent.transform;
				backgroundPrefab.transform.localPosition = new Vector3(-360, GetStageBGPositionY(i), 0);
				
				TowerFloor floor = backgroundPrefab.GetComponent<TowerFloor>();
				if(floor != null){
					floor.floorNumber = i;
					if(i == 0){
					}
					else if(exitFloorStairCase != null){
						floor.RightStaircase.exitStaircase = exitFloorStairCase;

						floor.RightStaircase.SetStaircaseIcon(Manager.PopupManager.UICollector.ingamePanel.GetStaircaseIcon(UnitType.Hero, false));
						floor.RightStaircase.SetStaircaseIcon(Manager.PopupManager.UICollector.ingamePanel.GetStaircaseIcon(UnitType.SummonUnit, false));

						exitFloorStairCase.exitStaircase = floor.RightStaircase;

						exitFloorStairCase.SetStaircaseIcon(Manager.PopupManager.UICollector.ingamePanel.GetStaircaseIcon(UnitType.Hero, true));
						exitFloorStairCase.SetStaircaseIcon(Manager.PopupManager.UICollector.ingamePanel.GetStaircaseIcon(UnitType.EnemyUnit, true));
					}
				
					exitFloorStairCase = floor.leftStaircase;
					
					// The floor's height comes from its left staircase's BoxCollider; without one,
					// no height is recorded for that floor.
					BoxCollider floorCollider = exitFloorStairCase.GetComponent<BoxCollider>();
					if(floorCollider){
						floorsHeight.Add(floorCollider.size.y);
					}
				}

			}	
		}
		catch(ArgumentException e){
			// Logs the failing path, then rethrows, so Start stops before loading music or raising
			// the finished event.
			Debug.LogWarning("** EXCEPTION " + e.Message + " " + backgroudResourcePath);
			throw;
		}
	}

	public Vector3 GetStageSize(){
		return new Vector3(FLOOR_WIDTH, GetStageHeight(), 1);
	}

	public void BoundInMap(GameObject gameObject){
		BoundInMap(gameObject, 0f);
	}

	public void BoundInMap(GameObject gameObject, float xOffset){
		BoundInMap(gameObject, xOffset, xOffset);
	}

	public void BoundInMap(GameObject gameObject, float xLeftOffset, float xRightOffset){
		Vector3 gameObjectPos = gameObject.transform.position;
		gameObjectPos.x = Mathf.Clamp(gameObjectPos.x, bgBound.x + xLeftOffset, bgBound.xMax - xRightOffset);
		gameObject.transform.position = gameObjectPos;
	}

	/// <summary>
	/// Same clamp as BoundInMap, but against the static edges.
	/// </summary>
	public static Vector3 BoundVectorInMap(Vector3 position, float xLeftOffset, float xRightOffset){
		Vector3 vecPos = position;
		vecPos.x = Mathf.Clamp(position.x, bgBoundMin + xLeftOffset, bgBoundMax - xRightOffset);
		return vecPos;
	}

	/// <summary>
	/// Both branches reduce to 30 - x, mirroring x about 15; for example x = 100 maps to -70, and
	/// -70 maps back to 100.
	/// </summary>
	public Vector3 ConvertPositionToOtherSide(UnitOwner owner, Vector3 position){
		Vector3 posOnOtherSide = position;
		if(owner == UnitOwner.Player){
			posOnOtherSide.x = -210 - (position.x - 240);
		}
		else{
			posOnOtherSide.x = 240 + (-210 - position.x);
		}
		return posOnOtherSide;
	}

	/// <summary>
	/// Any exception while loading or playing is logged and swallowed, so Start still sets
	/// isFinishLoad and raises the event.
	/// </summary>
	void LoadStageBGM(){
		string resourcePath = null;
		try{
			Manager.Audio.ReloadSoundVolume();
			resourcePath = RESOURCE_STAGE_BGM_DIR + stageBGM;
			Debug.LogError("BGM resourcePath " + resourcePath);
			AudioClip bgm = (AudioClip) Resources.Load(resourcePath);
			Manager.Audio.PlayBackgroundMusic(bgm);
		}
		catch(Exception e){
			Debug.LogError("** EXCEPTION " + e.Message);
			Debug.Log ("Fail to play BGM, current level : " + currentLevel);
		}
	}

	/// <summary>
	/// Re-reads bgBound from the collider; the static edges used by BoundVectorInMap are not
	/// updated here.
	/// </summary>
	public void OnGUI2()
    {
		BoxCollider bgcollider = bgParent.GetComponent<BoxCollider>();
		bgBound.width = bgcollider.size.x;
		bgBound.height = bgcollider.size.y;
		bgBound.center = bgcollider.center;
    }

}
