/*
 * Runs the start and end of a level. On Start it subscribes CheckWinLose to the UnitManager's
 * winLoseHandler; the first non-Normal result is recorded in playerWinLose and broadcast to player
 * and enemy units. ProcessGameEnd then restarts the WaitForSecondsGameEnd coroutine, which waits,
 * finishes the units, sets the MP generator's TriggerTimer, stops the timer and sends the game-end
 * event to the PlayMaker FSM. Awake reads the selected profile to set CurrentLevel and, in PVE,
 * reports a stage-start event and loads the win and lose voice clips. PauseInGame toggles pausing
 * by saving and zeroing Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

public class LevelManager : MonoBehaviour {
	private const string GAME_END_EVENT_NAME = "GameCore/GAME_END";
	private const string EVENT_NAME_FINISHED = "FINISHED";
	
	/// <summary>
	/// Static, so other code can read the level without an instance; Awake sets it from the
	/// profile's current dungeon and stage.
	/// </summary>
	public static int CurrentLevel { get; private set;}

	public PlayerWinLose playerWinLose;
	
	
	private int PVP_TIME_LIMIT = 180;
	
	
	public UnitManager unitManager;
    public PlayerWinLose PlayerWinLose {
        get {
            return playerWinLose;
        }
        set {
            playerWinLose = value; 
        }
    }

	private MPGenerator mpGenerator;
	
	private PlayMakerFSM gameCoreFsm;
	
	private GameTimer gameTimer;
	
	/// <summary>
	/// winVO is loaded only in PVE when the hero's definition has a VictoryVOCount attribute;
	/// loseVO is loaded in every PVE level.
	/// </summary>
	private AudioClip winVO;
	private AudioClip loseVO;
	
	private bool isPaused;
	
	//For PVP RetryPopUpTicket
	private int retryPopupTicket;
	
	public int RetryPopupTicket { 
		get{ return retryPopupTicket;}
		set{ retryPopupTicket = value;}
	}
	
	private GamePlayMode currentGameMode;
	
	private bool pendingStartGame;
	public bool PendingStartGame {
		get {
			return pendingStartGame;
		}
	}
	
	private int pvpAwardPoint;
	public int PvpAwardPoint {
		get {
			return pvpAwardPoint;
		}
		set {
			pvpAwardPoint = value;
		}
	}
	
	private bool pvpPointReceived;
	
	/// <summary>
	/// Holds the Time.timeScale saved when pausing so that unpausing restores it; it starts at 1.
	/// </summary>
	private float pauseTimeScale = 1.0f;
	
	/// <summary>
	/// PVE waits this many seconds before GameFinish; ProcessGameEnd shortens it to 1.5 when the
	/// first result is neither Win nor Draw.
	/// </summary>
	public float endGameWaitTime = 3f;
	// Use this for initialization
	public void Awake () {
        currentGameMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
		
		UserProfileManager profileManager = Manager.UserProfileManager;
		UserProfile userProfile = profileManager.GetSelectedProfile();
		// The scene must contain an object named Timer with a GameTimer component; otherwise this
		// line throws NullReferenceException.
		gameTimer = GameObject.Find("Timer").GetComponent<GameTimer>();
		this.mpGenerator = GetComponent<MPGenerator>();
		gameCoreFsm = GetComponent<PlayMakerFSM>(); 
		UnityEngine.Debug.Log("LevelMange Awake " + userProfile.CurrentDungeon  + ":" + userProfile.CurrentStage);
		CurrentLevel = Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon , userProfile.CurrentStage );
		
		Hashtable hash = new Hashtable();
        
        switch(currentGameMode) {
            case GamePlayMode.PVE:
                this.pendingStartGame = false;
                UnityEngine.Debug.Log("****** [PVE] " + userProfile.CurrentDungeon  + "-" + userProfile.CurrentStage + " A Start of stage ");
                hash.Clear();
                hash.Add("Hero", Manager.UserProfileManager.GetSelectedHero() );
                Muneris.AppEvent.AppEvents.report("[PVE] " + userProfile.CurrentDungeon  + "-" + userProfile.CurrentStage + " A Start of stage ", hash);

                // VO
                string hero = Manager.UserProfileManager.GetSelectedProfile().HeroKey;
                Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(hero);
                string path = null;
                if (unitDef != null) {
                    if (unitDef.AttributeMap.ContainsKey("VictoryVOCount")) {
                        // The count is stored as a string attribute and parsed, so a non-numeric
                        // value throws here.
                        int victoryVOCount = int.Parse((string) unitDef.AttributeMap["VictoryVOCount"]);
                        
                        // Integer Random.Range excludes its maximum and "00" pads to two digits,
                        // so a count of 3 picks Victory00, Victory01 or Victory02 under the hero
                        // key's folder.
                        path = "Sound/VO/Victory/" + unitDef.Key + "/Victory" +
                            	Random.Range(0, victoryVOCount).ToString("00");
                        winVO = (AudioClip) Resources.Load(path);
                    }
                }
                
                path = "Sound/VO/Victory/Lose";
                loseVO = (AudioClip) Resources.Load(path);
                break;
            case GamePlayMode.PVP:
                break;
            case GamePlayMode.FakePVP:
                break;
		}
	}
          
	private IEnumerator WaitForSecondsStartGame() {
		yield return new WaitForSeconds(3);
		switch(currentGameMode) {
            case GamePlayMode.PVP:
                break;
            case GamePlayMode.FakePVP:
                break;
		}
	}
	
	public void OnDisable() {

	}
	// Use this for initialization
	public void Start () {
        if(unitManager == null) {
            unitManager = GetComponent<UnitManager>();
        }
		// Subscribing in Start means every win/lose check raised by UnitManager reaches
		// CheckWinLose.
		unitManager.winLoseHandler += new WinLoseHandler(CheckWinLose);

	}
	
	
	public void CheckWinLose(object sender) {
		
		// A sender that is not a UnitManager counts as Normal and ends nothing.
		PlayerWinLose playerWinLose = PlayerWinLose.Normal;
		if(sender is UnitManager) {
			UnitManager manager = (UnitManager) sender;
			playerWinLose = manager.CheckWinLose();
		}
		
		// Only the first non-Normal result ends the game here; once playerWinLose is set, later
		// checks are ignored.
		if (this.playerWinLose == PlayerWinLose.Normal && playerWinLose != PlayerWinLose.Normal)
			ProcessGameEnd(playerWinLose);
	}
	
    /// <summary>
    /// Can also be called directly, as OnGUI2 does. The result is recorded only once, but the
    /// broadcasts and the coroutine restart run on every call and use the argument, not the
    /// recorded value.
    /// </summary>
    public void ProcessGameEnd(PlayerWinLose playerWinLose) {
		if (this.playerWinLose == PlayerWinLose.Normal) {
			this.playerWinLose = playerWinLose;
            // modify end time
            if (this.playerWinLose == PlayerWinLose.Draw) {
                // A draw sets elapsed time equal to the time limit.
                gameTimer.EllapsedTime = gameTimer.TimeLimit;
            } else if (this.playerWinLose != PlayerWinLose.Win) {
				// Any first result other than Win or Draw cuts the PVE end wait from the field
				// value, 3 by default, to 1.5 seconds.
				this.endGameWaitTime = 1.5f;
			}
				
		}

        switch(currentGameMode) {
            case GamePlayMode.PVE:
                // for AI triger
                unitManager.BroadcastWinLoseEvent(UnitOwner.Player, playerWinLose);
                // In PVE the enemy gets Lose only when the player wins; any other player result,
                // including Draw, gives the enemy Win.
                unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, 
                        (playerWinLose == PlayerWinLose.Win) ? PlayerWinLose.Lose : PlayerWinLose.Win);
                unitManager.StopWaveResolver();
                break;
            default:
                unitManager.BroadcastWinLoseEvent(UnitOwner.Player, playerWinLose);
                // Outside PVE, Win and Lose are mirrored for the enemy, and any other result,
                // including Draw, also gives the enemy Win.
                if (playerWinLose == PlayerWinLose.Win) {
                    unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, PlayerWinLose.Lose);
                } else if (playerWinLose == PlayerWinLose.Lose) {
                    unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, PlayerWinLose.Win);
                } else {
                    unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, PlayerWinLose.Win);
                }

                UnityEngine.Debug.Log("local cal " + pvpAwardPoint);
                break;
        }


        // Stopping by name before starting keeps a single end sequence running when ProcessGameEnd
        // is called again; string-based StopCoroutine only stops coroutines started by name.
        StopCoroutine("WaitForSecondsGameEnd");
        StartCoroutine("WaitForSecondsGameEnd");
    }
	
	private IEnumerator WaitForSecondsGameEnd() {
		// Only PVE waits endGameWaitTime before GameFinish; every mode then waits one more second
		// before stopping the timer and signalling the FSM.
		if (currentGameMode == GamePlayMode.PVE)
			yield return new WaitForSeconds(this.endGameWaitTime);
        
		float waitTime = 1f;

	    unitManager.GameFinish();
	    //end the game
        yield return new WaitForSeconds(waitTime);
        // TriggerTimer takes the current pause flag, so it is true only if the game was paused
        // when the end sequence reached this point.
        this.mpGenerator.TriggerTimer = isPaused;

        gameTimer.StopTimer();

	    // The FSM is only signalled when a PlayMakerFSM component was found on this object in
	    // Awake.
	    if (gameCoreFsm != null) {
	        gameCoreFsm.SendEvent(GAME_END_EVENT_NAME);    
	    }
	}
	
	/// <summary>
	/// Because of the Conditional attribute, calls to this method are compiled out unless
	/// LOCAL_TEST is defined.
	/// </summary>
	[System.Diagnostics.Conditional("LOCAL_TEST")]
	public void SendGameEndRequest() {
	}
	
	public void Update() {
	}
	
	public void OnDestroy() {
		UnityEngine.Debug.Log("levelManager destroy");
	}
	
	
	
	/// <summary>
	/// Named OnGUI2, so Unity does not call it as OnGUI; when called in PVE, it draws a top-right
	/// Win button that forces a win through ProcessGameEnd.
	/// </summary>
	public void OnGUI2() {
		
        if( currentGameMode == GamePlayMode.PVE) {
			
    		if(GUI.Button(new Rect( Screen.width - 100, 80, 100, 40), "Win")) {
    			ProcessGameEnd(PlayerWinLose.Win);
    		}
        }
	          
	}
	
	public bool isGamePaused() {
		return this.isPaused;
	}
	
	/// <summary>
	/// Each call flips the pause state. Saving the current timeScale before zeroing it lets
	/// unpausing restore a non-default speed: a scale of 2 goes to 0 and back to 2.
	/// </summary>
	public void PauseInGame() {
		this.isPaused = !this.isPaused;
		if (this.isPaused) {
			// pause 
			pauseTimeScale = Time.timeScale;
			Time.timeScale = 0;
		} else {
			Time.timeScale = pauseTimeScale;
		}
	}
	
	/// <summary>
	/// Only Confirm acts, sending FINISHED to the game-core FSM; Cancel and Close do nothing.
	/// </summary>
	public void PressQuitMessage(PopupResponse response) {
        switch(response) {
            case PopupResponse.Confirm:
				//current end game logic, temporary write down here.
				gameCoreFsm.SendEvent(EVENT_NAME_FINISHED);
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				break;
		}
	}
	
	public void HandleStartGameReady(byte eventCode, Hashtable evData) {
	}
	
	public void HandleResponseGameReady(byte eventCode, Hashtable evData) {
	}
	
	public void HandleRequestGameEnd(byte eventCode, Hashtable evData) {
	}
	
	public void HandleRetryRequest(byte eventCode, Hashtable evData) {
	}
	
	public void ShowDisconnectPopup(int disconnectedPlayer) {
	}
	
}
