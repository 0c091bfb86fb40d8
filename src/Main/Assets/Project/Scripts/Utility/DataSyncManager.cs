/// <summary>host side manager for synchronizating data
 /// Contains data structure for game info and sync info
 /// Ex : current wave and coin count
 /// Should be a component in GameManager
 /// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Host side: builds GameDataDTO snapshots of every spawned unit on both sides, together with the
/// elapsed time.
/// </summary>
public class DataSyncManager : MonoBehaviour {
	private GameDataDTO gameDataDTO;
	
	private GameTimer timer;
	private UnitManager unitManager;
	private EnvManager envManager;
	
	private Vector3 enemyHeroPosition;
	
	/// <summary>
	/// Needs UnitManager and EnvManager on the same GameObject, a scene object named "Timer" with a
	/// GameTimer, and an enemy hero already summoned when Start runs.
	/// </summary>
	public void Start(){
		unitManager = gameObject.GetComponent<UnitManager>();
		envManager = gameObject.GetComponent<EnvManager>();
		timer = GameObject.Find("Timer").GetComponent<GameTimer>();
		enemyHeroPosition = unitManager.SummonedEnemyHero.transform.position;
		StartCoroutine(StartDataSync());
	}
	
	/// <summary>
	/// Takes a snapshot every 0.05 seconds, about twenty per second, for as long as the application
	/// is playing.
	/// </summary>
	IEnumerator StartDataSync(){
		while(Application.isPlaying){
			DataSync();
			yield return new WaitForSeconds(0.05f);
		}
		Debug.Log("+++++  Sync end");
	}
	
	/// <summary>
	/// Moves the hero along x only, and only while it is in the Move state. The step is
	/// MoveSpeed*0.006, scaled by the ratio of distance to step clamped to 1..2. For example, speed
	/// 10 gives a step of 0.06, and a distance of 0.3 gives ratio 5, clamped to 2, so the hero
	/// moves 0.12. Within MOVE_THRESHOLD, or outside Move, it snaps to the target.
	/// </summary>
	private void InterpolateHeroPosition(Hero hero,Vector3 targetPosition){
		Vector3 currentPos = hero.transform.position;
		if(Mathf.Abs(currentPos.x-targetPosition.x)>DataSyncManagerClient.MOVE_THRESHOLD && hero.Fsm.ActiveStateName == "Move"){
			float moveDirection = currentPos.x>targetPosition.x?-1:1;
			currentPos.x += hero.MoveSpeed*0.006f*moveDirection*Mathf.Clamp(Mathf.Abs(currentPos.x-targetPosition.x)/(hero.MoveSpeed*0.006f),1f,2f);
			hero.transform.position = currentPos;
		}else{
			hero.transform.position = targetPosition;
		}
	}
	
	public void LateUpdate(){
			
			
	}
	
	/// <summary>
	/// Each call replaces gameDataDTO, so only the newest snapshot is kept.
	/// </summary>
	public void DataSync(){
		gameDataDTO = new GameDataDTO();
		
		Dictionary<string,Character> playerList = unitManager.UnitCounter.PlayerSpawnList;
		Dictionary<string,Character> enemyList = unitManager.UnitCounter.EnemySpawnList;
		
		gameDataDTO.PlayerUnitInfo = BatchConvertUnitToUnitInfo(playerList);
		
		gameDataDTO.EnemyUnitInfo = BatchConvertUnitToUnitInfo(enemyList);
		
		gameDataDTO.TimePassed = timer.GetTimeBaseOnSecond();
	}
	
	/// <summary>
	/// Builds a snapshot holding just this one unit on its owner's side, leaves the other side
	/// empty and sets ForceSync.
	/// </summary>
	public void SyncSingleUnit(UnitOwner unitOwner, Character character){
			
		gameDataDTO = new GameDataDTO();
		gameDataDTO.PlayerUnitInfo = new Hashtable();
		gameDataDTO.EnemyUnitInfo = new Hashtable();
		Dictionary<string, Character> tempList = new Dictionary<string, Character>();
		
		if(unitOwner == UnitOwner.Player){
			tempList = unitManager.UnitCounter.PlayerSpawnList;
		}else{
			tempList = unitManager.UnitCounter.EnemySpawnList;
		}
		
		Hashtable tempTable = new Hashtable();
		
		UnitInfo unitInfo = ConvertUnitToUnitInfo(character);
		
		tempTable.Add(character.SummonName,unitInfo);
		
		if(unitOwner == UnitOwner.Player){
			gameDataDTO.PlayerUnitInfo = tempTable;	
		}else{
			gameDataDTO.EnemyUnitInfo = tempTable;
			
		}
		
		gameDataDTO.ForceSync = true;
		gameDataDTO.TimePassed = timer.GetTimeBaseOnSecond();
	}
	
	private Hashtable BatchConvertUnitToUnitInfo(Dictionary<string, Character> unitDict){
		
		Hashtable tempTable = new Hashtable();
		
		foreach(KeyValuePair<string, Character> entry in unitDict){
			
			UnitInfo unitInfo = ConvertUnitToUnitInfo(entry.Value);
			tempTable.Add(entry.Key, unitInfo);
			
		}
		
		return tempTable;
		
	}
	
	private UnitInfo ConvertUnitToUnitInfo(Character character){
		
		// Positions come from the parent transform, matching the client, which also places units
		// by their parent.
		return new UnitInfo{
			
			Life = character.Hp,
			PositionX = character.transform.parent.position.x,
			PositionY = character.transform.parent.position.y,
			PositionZ = character.transform.parent.position.z,
			CurrentAnimationaName = character.LastAnimationName,
			CurrentEventName = character.Fsm.ActiveStateName,
			MoveDirection = character.MoveDirection
			
		};
		
	}
	
	
	public void HandleRequestHeroMove(byte eventCode,Hashtable evData){
	}
}
