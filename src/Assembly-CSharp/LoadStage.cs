/*
 * PlayMaker action whose job depends on the name of the active state. In a state named "GameEnd",
 * OnEnter leaves the match. PVE loads the ending or map selection scene, while other modes report
 * the PVP result, prune the PVP slot items and load the lobby. In other states, OnUpdate waits
 * until the hero is summoned, the environment has loaded and no game start is pending, then fires
 * sendEvent and finishes. In either case, entering in FakePVP switches off the enemy hero's FSM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Muneris.AppEvent;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Load stage element")]
	public class LoadStage : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameCoreObject;
		[Tooltip("Event to send.")]
		public FsmEvent sendEvent;
        public bool tutorialMode;
        private UnitManager unitManager;
        private EnvManager envManager;
        private LevelManager levelManager;
        
        public override void Reset() {
			gameCoreObject = null;
	        sendEvent = null;
        }
        
        public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameCoreObject);
            unitManager = go.GetComponent<UnitManager>();
            envManager = go.GetComponent<EnvManager>();
            levelManager = go.GetComponent<LevelManager>();
            if (Fsm.ActiveState.Name == "GameEnd")
            {
                UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();

                if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
                {
                    Definition levelSetting = Manager.LevelConfig.GetLevelSetting(
					Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage));
					
                    Debug.Log("GameEnded CurrentStage" + userProfile.CurrentStage + " " + userProfile.CurrentDungeon);
					
					

					// The ending scene loads only when the profile is marked as ended and this
					// match was won; anything else returns to map selection.
					if (userProfile.IsGameEnded && levelManager.PlayerWinLose == PlayerWinLose.Win)
					{
						Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Ending);
					}
					else
					{
						Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
					}
                }
                else
                {
					GameTimer gameTimer = GameObject.Find("Timer").GetComponent<GameTimer>();
					Hashtable result = new Hashtable();
					result.Add("Hero", Manager.UserProfileManager.GetSelectedHero());
					result.Add("WinLose", levelManager.PlayerWinLose.ToString());
					// Remaining time is the limit minus the elapsed seconds, formatted as m:ss by
					// FormatTime.
					result.Add("Remain Time", FormatTime(gameTimer.TimeLimit - gameTimer.GetTimeBaseOnSecond()));
					for (int i = 0; i < userProfile.SelectedSummonArmy.Count; i++)
					{
						result.Add("equipedArmy" + i, userProfile.SelectedSummonArmy[i]);
					}
					for (int i = 0; i < userProfile.SelectedSP.Count; i++)
					{
						result.Add("equipedSP" + i, userProfile.SelectedSP[i]);
					}
					AppEvents.report("[PVP] End of PVP", result);

                    // A copy of the item quantities, read by the pruning check below.
                    Dictionary<string, int> slotItemList = new Dictionary<string, int>(Manager.UserProfileManager.GetSelectedProfile().InGameItemQty);
					List<string> itemKeyList = userProfile.SlotItemKey[(int)GamePlayMode.PVP];
					List<string> newItemKeyList = new List<string>();
					// The first four slot keys are always kept, and later keys stay only while the
					// profile still holds at least one of that item. For example, keys A to F with
					// F at 0 and E above 0 keep A to E.
					for(int i=0; i<itemKeyList.Count; i++)
					{
						if (i <= 3)
						{
							newItemKeyList.Add(itemKeyList[i]);
						}
						else
						{
							if (slotItemList.ContainsKey(itemKeyList[i]) && slotItemList[itemKeyList[i]] > 0)
							{
								newItemKeyList.Add(itemKeyList[i]);
							}
						}
					}
					userProfile.SlotItemKey[(int)GamePlayMode.PVP] = newItemKeyList;
                    // The mode is set to PVP before the lobby loads, so a FakePVP match also
                    // returns as PVP.
                    Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Lobby);
                }
            }
            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP && unitManager.SummonedEnemyHero != null)
            {
                    unitManager.SummonedEnemyHero.Fsm.enabled = false;
            }

            
        }
        /// <summary>
        /// Truncates to whole seconds; for example, 125.7 gives "2:05".
        /// </summary>
        private string FormatTime(float second)
		{
			int minute = (int)second / 60;
			int realsec = (int)second % 60;
			return minute.ToString("0")+":"+realsec.ToString("00");
		}
        public override void OnUpdate() {
            // All these conditions must hold in the same update; until then the action keeps
            // polling every frame.
            if (Fsm.ActiveState != null && Fsm.ActiveState.Name != "GameEnd" && unitManager != null && unitManager.IsSummonedHero && envManager.IsFinishLoad && !levelManager.PendingStartGame) {
                
                Debug.Log("loadstage send event " + sendEvent.Name);
                Fsm.Event(sendEvent);
                // Finishing the action stops further OnUpdate calls, so sendEvent fires once per
                // entry.
                Finish();
            }
        }
	}
}
