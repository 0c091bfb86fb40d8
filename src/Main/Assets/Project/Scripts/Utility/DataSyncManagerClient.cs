/// <summary>
/// Contains game data container
/// 1. Enemy info
/// 2. Derivative Invalidate Position/ Status Info
/// </summary>

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Client side: each frame applies the newest received snapshot to the local units, mirroring
/// sides, and moves the two heroes smoothly toward their target positions.
/// </summary>
public class DataSyncManagerClient : MonoBehaviour {
	public const string STATE_NAME_KNOCKDOWN = "Knockdown";
	public const string STATE_NAME_SPECIALATTACK = "Special Attack";
	private const int SKIP_COUNT = 5;
	/// <summary>
	/// Distance along x under which a hero snaps to its target instead of stepping. The host's
	/// interpolation uses the same value.
	/// </summary>
	public const float MOVE_THRESHOLD = 0.072f;
	
	private int skipKnockbackCount = 0;
	/// <summary>
	/// Received snapshots, newest last. Unit positions are averaged over every entry here.
	/// </summary>
	private List<GameDataDTO> gameDataList;
	
	private UnitManager unitManager;
	private EnvManager envManager;
	
	//record which unit need to sync position
	private Vector3 playerTargetPos;
	private Vector3 enemyTargetPos;
	
	public Vector3 PlayerTargetPos { get { return playerTargetPos;} set{ playerTargetPos = value;} }
	public Vector3 EnemyTargetPos { get { return enemyTargetPos;} set{ enemyTargetPos = value;} }
	
	private MPGenerator mpGenerator;
	
	private GameTimer gameTimer;
	
	public MPGenerator MpGenerator { get { return mpGenerator;} set{ mpGenerator = value;} }
	
	/// <summary>
	/// Also needs a summoned local hero as well as an enemy hero when Start runs. Both targets
	/// start at their current parent positions.
	/// </summary>
	public void Start(){
		unitManager = gameObject.GetComponent<UnitManager>();
		envManager = gameObject.GetComponent<EnvManager>();
		mpGenerator = gameObject.GetComponent<MPGenerator>();
		gameTimer = GameObject.Find("Timer").GetComponent<GameTimer>();
		gameDataList = new List<GameDataDTO>();
		
		playerTargetPos = unitManager.SummonedHero.transform.parent.transform.position;
		enemyTargetPos = unitManager.SummonedEnemyHero.transform.parent.transform.position;
	}
	
	/// <summary>
	/// The snapshot is applied first, so the targets are updated before interpolation. The enemy
	/// hero always follows its target. The local hero follows only while SyncPosition is set, which
	/// happens during knockdown.
	/// </summary>
	public void Update () {
		
		ProcessGameData();
		if(unitManager.SummonedHero!=null && unitManager.SummonedHero.SyncPosition){
			InterpolateHeroPosition(unitManager.SummonedHero,playerTargetPos);
		}
		
		if(unitManager.SummonedEnemyHero!=null){
			InterpolateHeroPosition(unitManager.SummonedEnemyHero,enemyTargetPos);
		}
	}
	
	
	/// <summary>
	/// Same stepping as the host version, but it moves the parent, does not check the Move state
	/// and clamps the ratio to 1..1.5. With speed 10 and a distance of 0.3, the move is 0.09.
	/// </summary>
	private void InterpolateHeroPosition(Hero hero,Vector3 targetPosition){
		Vector3 currentPos = hero.transform.parent.position;
		if(Mathf.Abs(currentPos.x-targetPosition.x)>MOVE_THRESHOLD){
			float moveDirection = currentPos.x>targetPosition.x?-1:1;
			currentPos.x += hero.MoveSpeed*0.006f*moveDirection*Mathf.Clamp(Mathf.Abs(currentPos.x-targetPosition.x)/(hero.MoveSpeed*0.006f),1f,1.5f);
			hero.transform.parent.position = currentPos;
		}else{
			hero.transform.parent.position = targetPosition;
		}
	}
	
	
	public GameDataDTO GetLatestGameData(){
		// Throws on an empty list. ProcessGameData checks the count before calling.
		return gameDataList[gameDataList.Count-1];
	}
	
	
	/// <summary>
	/// The sender's player units are local enemy units and the reverse, matched by the shared key.
	/// Keys that have no local unit are ignored.
	/// </summary>
	private void SyncUnitInfo(GameDataDTO gameData){
		
		Dictionary<string,Character> playerList = unitManager.UnitCounter.PlayerSpawnList;
		Dictionary<string,Character> enemyList = unitManager.UnitCounter.EnemySpawnList;
		
		foreach(string key in gameData.PlayerUnitInfo.Keys){
			if(enemyList.ContainsKey(key)){
				Character unit = enemyList[key] as Character;
				UnitInfo unitInfo = gameData.PlayerUnitInfo[key] as UnitInfo;
				unit.Hp = unitInfo.Life;
				// FlipDirection turns the sender's direction into this side's view.
				unit.MoveDirection = unit.FlipDirection(unitInfo.MoveDirection);
				
				// A unit already in the Death state is not sent the death event again.
				if(unit.IsDead){
					if(unit.Fsm.ActiveStateName != "Death"){
						unit.SendDeathEvent();
					}
				}else{
					if(unitInfo.CurrentAnimationaName!=null && !unit.animation.IsPlaying(unitInfo.CurrentAnimationaName)){
						unit.animation.Play(unitInfo.CurrentAnimationaName);
					}
					Vector3 currentPos = new Vector3(unitInfo.PositionX,unitInfo.PositionY,unitInfo.PositionZ);
					currentPos = envManager.ConvertPositionToOtherSide(UnitOwner.Player,currentPos);
					
					// Averages the unit's raw sender-side positions across every stored snapshot
					// that contains it, then converts the result once. For example, x values 1, 2
					// and 3 average to 2 before conversion.
					Vector3 smoothedPos = Vector3.zero;
					int totalPosCount  = 0;
					foreach(GameDataDTO g in gameDataList){
						if(g.PlayerUnitInfo.ContainsKey(key)){
							UnitInfo tempInfo = g.PlayerUnitInfo[key] as UnitInfo;
							Vector3 tempVector3 = new Vector3(tempInfo.PositionX,tempInfo.PositionY,tempInfo.PositionZ);
							smoothedPos+= tempVector3;
							totalPosCount++;
						}
					}
					smoothedPos.x/=totalPosCount;
					smoothedPos.y/=totalPosCount;
					smoothedPos.z/=totalPosCount;
					
					
					smoothedPos = envManager.ConvertPositionToOtherSide(UnitOwner.Player,smoothedPos);
					
					// The remote hero is not placed directly. Its averaged position becomes the
					// target that Update steps toward.
					if(unit is Hero && unit.SummonName == unitManager.SummonedEnemyHero.SummonName){
						enemyTargetPos = smoothedPos;
					}else{
						unit.transform.parent.position = smoothedPos;
					}
						
				}
			}
			
		}
		
		
		foreach(string key in gameData.EnemyUnitInfo.Keys){
			if(playerList.ContainsKey(key)){
				Character unit = playerList[key] as Character;
				UnitInfo unitInfo = gameData.EnemyUnitInfo[key] as UnitInfo;
				unit.Hp = unitInfo.Life;
				if(unit.IsDead){
					if(unit.Fsm.ActiveStateName != "Death"){
						unit.SendDeathEvent();
					}
				}else{
					Vector3 currentPos = new Vector3(unitInfo.PositionX,unitInfo.PositionY,unitInfo.PositionZ);
					currentPos = envManager.ConvertPositionToOtherSide(UnitOwner.Enemy,currentPos);
					
					Vector3 smoothedPos = Vector3.zero;
					int totalPosCount  = 0;
					foreach(GameDataDTO g in gameDataList){
						if(g.EnemyUnitInfo.ContainsKey(key)){
							UnitInfo tempInfo = g.EnemyUnitInfo[key] as UnitInfo;
							Vector3 tempVector3 = new Vector3(tempInfo.PositionX,tempInfo.PositionY,tempInfo.PositionZ);
							smoothedPos+= tempVector3;
							totalPosCount++;
						}
					}
					smoothedPos.x/=totalPosCount;
					smoothedPos.y/=totalPosCount;
					smoothedPos.z/=totalPosCount;
					
					
					smoothedPos = envManager.ConvertPositionToOtherSide(UnitOwner.Enemy,smoothedPos);
					
					if(unit is Hero && unit.SummonName == unitManager.SummonedHero.SummonName){
						// The local hero's target uses this snapshot's converted position, not the
						// average. It is applied only while SyncPosition is true.
						playerTargetPos = currentPos;
						// when Knockdown , do not care about the descripency in between 3 frames , instead sync position directly
						if(unitInfo.CurrentEventName == STATE_NAME_KNOCKDOWN){
							unit.SyncPosition = true;
							unit.MoveDirection = unit.FlipDirection(unitInfo.MoveDirection);
						}else{
							unit.SyncPosition = false;
							
						}
						
						
						
						//specail case handling
						//1. unit is at knockdown , skip syncing animation
						//2. unit is going to move state , need one more frame to get the current animation finish , so just switch to move animation
						//3. expire ,so skip
						//4. unit is switching idle - run animation
						if(unit.Fsm.ActiveStateName == STATE_NAME_KNOCKDOWN || unit.Fsm.ActiveStateName == STATE_NAME_SPECIALATTACK || unitInfo.CurrentEventName == STATE_NAME_SPECIALATTACK
							|| (unitInfo.CurrentAnimationaName == "Idle" && unit.Fsm.ActiveStateName == "Move" || unitInfo.CurrentAnimationaName == "Run")){
							
							
						}else{
							if(unitInfo.CurrentAnimationaName!=null && !unit.animation.IsPlaying(unitInfo.CurrentAnimationaName)){
							
							unit.animation.Play(unitInfo.CurrentAnimationaName);
								
							}
						}
						
					}else{
						// Other local units take the animation, direction and averaged position
						// straight from the data.
						if(unitInfo.CurrentAnimationaName!=null && !unit.animation.IsPlaying(unitInfo.CurrentAnimationaName)){
							unit.animation.Play(unitInfo.CurrentAnimationaName);
						}
						unit.MoveDirection = unit.FlipDirection(unitInfo.MoveDirection);
						unit.transform.parent.position = smoothedPos;
					}
					
				}
			}
			
		}
	}
	
	
	//parsing hash table 
	public void ProcessGameData(){
		// Nothing is applied until a snapshot arrives. Only the newest one is used, and the timer
		// and MP state are taken from it too.
		if(gameDataList.Count>0){
			GameDataDTO gameData = GetLatestGameData();

			SyncUnitInfo(gameData);
			gameTimer.EllapsedTime = gameData.TimePassed;
			mpGenerator.SyncMPInfo(gameData.MPData);
		}
	}
	
	
	public void HandleRequestDataSync(byte eventCode,Hashtable evData){
	}
	
	public void HandleResponseHeroMove(byte eventCode,Hashtable evData){
	}
}
