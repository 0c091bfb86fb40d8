/*
 * A PlayMaker action that builds the end-of-match result popup and applies rewards once the popup
 * has finished showing. OnEnter gathers components from the target objects, clears the MP
 * generator's timer flag and fills a Hashtable by outcome. PVE wins get level coin and gem awards,
 * scaled on replays, plus drops and level award items; PVP outcomes get a fixed base plus a bonus.
 * awardCoins and awardGems are kept in fields so that ResultPopupHandler can credit them later. On
 * FinishShow the handler reports stats, advances progress, credits and saves the profile; on
 * Confirm it fires sendEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Muneris.AppEvent;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategoryAttribute("Game Logic - Main Game")]
	[TooltipAttribute("End Game Result")]
	public class EndGameResult : FsmStateAction
	{
		[TooltipAttribute("Trigger Spawn Wave Timer")]
		[RequiredFieldAttribute]
		public FsmOwnerDefault spawnTimerObject;

        [TooltipAttribute("Trigger MP Generator")]
        [RequiredFieldAttribute]
        public FsmOwnerDefault mpGeneratorObject;

        [TooltipAttribute("Result Panel")]
        [RequiredFieldAttribute]
        public FsmOwnerDefault resultPanelObject;

		/// <summary>
		/// Fired when the player confirms the result popup.
		/// </summary>
		public FsmEvent sendEvent;
		
		private GameTimer waveTimer;
        private MPGenerator mpGenerator;
        private UnitManager unitManager;
		private ResultPanel resultPanel;
        private LevelManager levelManager;
        private DropItemsManager dropItemsManager;

        /// <summary>
        /// Base award for a PVP win; LevelManager.PvpAwardPoint is added on top.
        /// </summary>
        const int PVP_WIN_AWARD_POINT = 100;
        /// <summary>
        /// Base award for a PVP loss, also increased by PvpAwardPoint.
        /// </summary>
        const int PVP_LOSE_AWARD_POINT = 50;
        /// <summary>
        /// Base award for a draw; its bonus comes from the unit counter instead.
        /// </summary>
        const int PVP_DRAW_AWARD_POINT = 25;

        /// <summary>
        /// Set in OnEnter and read by ResultPopupHandler on FinishShow. Nothing clears them between
        /// entries, so a branch that does not assign them keeps the earlier value.
        /// </summary>
        private int awardCoins = 0, awardGems=0;
        

		public override void Reset()
		{
            // Only spawnTimerObject is cleared; the other targets keep their values.
            spawnTimerObject = null;
		}
		
		public override void OnEnter()
		{
            GameObject go = Fsm.GetOwnerDefaultTarget(spawnTimerObject);
            waveTimer = go.GetComponent<GameTimer>();
            // LevelManager, UnitManager, DropItemsManager and MPGenerator are all taken from the
            // MP generator target, and only mpGenerator is null-checked.
            go = Fsm.GetOwnerDefaultTarget(mpGeneratorObject);
            levelManager = go.GetComponent<LevelManager>();
			unitManager = go.GetComponent<UnitManager>();
            dropItemsManager = go.GetComponent<DropItemsManager>();
            mpGenerator = go.GetComponent<MPGenerator>();
            if (mpGenerator != null)
            {
                mpGenerator.TriggerTimer = false;
            }

            Hashtable result = new Hashtable();
            // The popup gets the raw PlayerWinLose value as well as the title string.
            result.Add("BattleResult", levelManager.playerWinLose);
            UserProfileManager userProfileMgr = Manager.UserProfileManager;
            UserProfile userProfile = userProfileMgr.GetSelectedProfile();

            if (levelManager.playerWinLose == PlayerWinLose.Win)
            {
            	result.Add("ResultTitle", "Victory");
				result.Add("SelectedHero", userProfile.HeroKey);

				if (userProfile.GameMode == GamePlayMode.PVE) {
                    Definition game = Manager.GameConfig.GetDefinitionByInternalKey("game");

                    float lootFactor = 1f;
                    float diamondLootFactor = 1f;
                    // Replays scale both awards by factors from the "game" definition. They are
                    // parsed with the invariant culture, so a decimal point works under any
                    // locale.
                    if(Manager.UserProfileManager.GetSelectedProfile().IsReplay())
                    {
                        lootFactor = float.Parse((string)game.AttributeMap["coinsAwardReplayFactor"], System.Globalization.CultureInfo.InvariantCulture);
                        diamondLootFactor = float.Parse((string)game.AttributeMap["gemsAwardReplayFactor"], System.Globalization.CultureInfo.InvariantCulture);
                    }

                    Definition latestLevel = Manager.LevelConfig.GetLevelSetting(Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage));
					if (latestLevel.AttributeMap["award"] != null) {
						// The award is truncated after scaling. For example, "120" with factor 0.5
						// gives 60, and with 0.33 gives 39, since 39.6 is truncated.
						awardCoins = (int)(int.Parse((string)latestLevel.AttributeMap["award"])*lootFactor);
						result.Add("AwardCoinNum", awardCoins.ToString());
					}
					// Picked coins are always added, even when there is no award attribute and
					// AwardCoinNum is absent.
					result.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());


                    if (latestLevel.AttributeMap["awardGems"] != null)
                    {
                        awardGems = (int)(int.Parse((string)latestLevel.AttributeMap["awardGems"])*diamondLootFactor);
                        result.Add("AwardGemNum", awardGems.ToString());
                    }
                    result.Add("PickedGemNum", dropItemsManager.CollectedGems.ToString());
                   
                    // Award items come from the level found by the static
                    // LevelManager.CurrentLevel, not by dungeon and stage as latestLevel above is.
                    LevelDefinition levelDef = Manager.LevelConfig.GetLevel(LevelManager.CurrentLevel);
                    Dictionary<string, string> awardItems = levelDef.AwardItem;

                    if (awardItems != null) {
                        
                        foreach(KeyValuePair<string, string> awardItem in awardItems)
                        {
                             // Each value must parse as an integer quantity. The items join the
                             // picked list and so show up in PickedItemIcons below.
                             dropItemsManager.AddPickedItem(awardItem.Key, int.Parse(awardItem.Value));
                        }
                    }
				}
                else  {
					// For example, a PvpAwardPoint of 30 gives 100 + 30 = 130 coins.
					awardCoins = PVP_WIN_AWARD_POINT + levelManager.PvpAwardPoint;
					result.Add("AwardCoinNum", awardCoins.ToString());
				}

                // Icons are added in any mode whenever the picked list is non-empty.
                if (dropItemsManager.PickedList.Count > 0)
                {
                    result.Add("PickedItemIcons", dropItemsManager.GetPickedItemIcons(false));
                }
				
            } else if (levelManager.playerWinLose == PlayerWinLose.Lose) {
                result.Add("ResultTitle", "Fail");
				result.Add("SelectedHero", userProfile.HeroKey);


				// A PVE loss shows picked coins only and does not assign awardCoins.
				if (userProfile.GameMode == GamePlayMode.PVE) {
					result.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());
				} else  {
					awardCoins = PVP_LOSE_AWARD_POINT + levelManager.PvpAwardPoint;
					result.Add("AwardCoinNum", awardCoins.ToString());
				}
            } else {
                // Any result other than Win or Lose counts as a draw in every mode. For example, a
                // unit-counter bonus of 10 gives 25 + 10 = 35 coins.
                result.Add("ResultTitle", "Draw");
				result.Add("SelectedHero", userProfile.HeroKey);

				awardCoins = PVP_DRAW_AWARD_POINT + unitManager.UnitCounter.CalculatePVPAward(UnitOwner.Player);
				result.Add("AwardCoinNum", awardCoins.ToString());
            }

            result.Add("PopupHandler", new BasicPopup.PopupHandler(ResultPopupHandler));
            result.Add("PopupType", PopupType.Result);
            Manager.PopupManager.ShowPopup(result);
			
		}
		/// <summary>
		/// FinishShow does all crediting and saving, while Confirm only moves the FSM on. Both rely
		/// on levelManager and the award fields set in OnEnter.
		/// </summary>
		private void ResultPopupHandler(PopupResponse response) {
            switch (response) {
				case PopupResponse.Confirm:
					Fsm.Event(sendEvent);
					break;
				case PopupResponse.FinishShow:
					Debug.Log("StartSave");
                    if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
                    {
                        Manager.Audio.StopBackgroundMusic();

                        // PVE draws skip the end-of-stage report.
                        if (levelManager.playerWinLose != PlayerWinLose.Draw)
                        {
                            UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
                            int dungeon = userProfile.CurrentDungeon;
                            int stageIndex = userProfile.CurrentStage;

                            Hashtable reportCustomHash = new Hashtable();
                            reportCustomHash.Add("Hero", Manager.UserProfileManager.GetSelectedHero());
                            reportCustomHash.Add("WinLose", levelManager.PlayerWinLose.ToString());
                            // Joins the hero key with "WinLose", giving the report one win/lose
                            // entry per hero.
                            reportCustomHash.Add(Manager.UserProfileManager.GetSelectedHero()+"WinLose", levelManager.PlayerWinLose.ToString());
                            for (int i = 0; i < userProfile.SelectedSummonArmy.Count; i++)
                            {
                                reportCustomHash.Add("equipedArmy" + i, userProfile.SelectedSummonArmy[i]);
                            }
                            for (int i = 0; i < userProfile.SelectedSP.Count; i++)
                            {
                                reportCustomHash.Add("equipedSP" + i, userProfile.SelectedSP[i]);
                            }
                            if (userProfile.ActivatedItem.Count > 0)
                            {
                                reportCustomHash.Add("usedItem", userProfile.ActivatedItem[0]);
                            }
                            Debug.Log("log to flurry before advance progress : [PVE] " + dungeon + "-" + stageIndex + " End of stage ");
                            // Dungeon and stage are zero-padded to two digits. For example,
                            // dungeon 3, stage 7 gives "[PVE] 03-07 End of stage ".
                            AppEvents.report("[PVE] " + dungeon.ToString("00") + "-" + stageIndex.ToString("00") + " End of stage ", reportCustomHash);
                        }

                        if (levelManager.playerWinLose == PlayerWinLose.Win) {
                        	Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Victory, false);
                            // Advance runs before coins, gems and picked items are credited; all
                            // of them land in the profile saved below.
                            Manager.UserProfileManager.GetSelectedProfile().Advance();
                            Manager.UserProfileManager.GetSelectedProfile().Coins += awardCoins;
                            Manager.UserProfileManager.GetSelectedProfile().Gems += awardGems;
                            dropItemsManager.SavePickedItem();
							Manager.AchManager.ProcessMapAchievemnt();
                        }
						else {
							Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Fail, false);
						}
                        // Picked coins are saved on a win and on a loss alike.
                        dropItemsManager.SavePickedCoins();
                    }
                    else {
                        // PVP credits the stored awards for every outcome and then records the
                        // result.
                        Manager.UserProfileManager.GetSelectedProfile().Coins += awardCoins;
                        Manager.UserProfileManager.GetSelectedProfile().Gems += awardGems;
                        Manager.UserProfileManager.SavePVPRecord(levelManager.playerWinLose);
                        if (levelManager.playerWinLose == PlayerWinLose.Win)
                        {
                            //Do one off daily reward
                            Manager.DailyRewardManager.ProcessOneOffReward(DailyRewardManager.KEY_PVP_FIRST_WON);
                        }
                    }
					
                    // Single save point for both branches; the Confirm path never saves.
                    Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
					break;
			}
		}
		public override void OnExit()
		{
		}
	}
}
