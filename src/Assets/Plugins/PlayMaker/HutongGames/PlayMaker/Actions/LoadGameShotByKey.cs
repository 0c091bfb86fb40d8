/*
 * Plays the current level's drama shot named by shotKey when that level setting has the key and
 * the player won; otherwise sendEvent fires at once. When a shot plays, sendEvent comes from
 * EndShotHandler, which StartShot takes as its completion callback.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Load End Game Shot")]
	public class LoadGameShotByKey : FsmStateAction
	{
		public LevelManager levelManager;
		public FsmString shotKey;
		public FsmEvent sendEvent;

		public override void OnEnter()
		{
			LevelDefinition curLevelDef = Manager.LevelConfig.GetLevel(LevelManager.CurrentLevel);
			if(curLevelDef.LevelSetting.ContainsKey(shotKey.Value) && 
			   levelManager.PlayerWinLose == PlayerWinLose.Win)
			{
				// The setting's value is parsed as the shot's integer ID.
				Manager.DramaDirector.StartShot(
					int.Parse(curLevelDef.LevelSetting[shotKey.Value]), 
					EndShotHandler);
			}
			else
			{
				base.Fsm.Event(this.sendEvent);
			}
		}

		private void EndShotHandler()
		{
			base.Fsm.Event(this.sendEvent);
		}
	}
}
