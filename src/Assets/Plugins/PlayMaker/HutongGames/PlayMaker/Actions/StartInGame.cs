/*
 * On entering, resets and pauses the GameTimer on the spawn timer object, then sets TriggerTimer
 * on the MPGenerator of the second object; each step runs only when that component is present on
 * the resolved object.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
    [Tooltip("Trigger the setting when game start")]
	public class StartInGame : FsmStateAction
	{
        [Tooltip("Trigger Spawn Wave Timer")]
        [RequiredField]
        public FsmOwnerDefault spawnTimerObject;

        [RequiredField]
        [Tooltip("Trigger MP Generator")]
        public FsmOwnerDefault mpGeneratorObject;

        GameTimer gameTimer;

        MPGenerator mpGenerator;

        /// <summary>
        /// Only spawnTimerObject is cleared; mpGeneratorObject keeps its value.
        /// </summary>
        public override void Reset()
		{
			this.spawnTimerObject = null;
		}

        public override void OnEnter()
	    {
            Debug.Log("Start ingame");
			GameObject sendObj = base.Fsm.GetOwnerDefaultTarget(spawnTimerObject);

            this.gameTimer = sendObj.GetComponent<GameTimer>();

            if(this.gameTimer != null)
            {
            // The timer is reset and left paused; this action does not start it.
            gameTimer.ResetTimer();
            gameTimer.PauseTimer();
            }

			sendObj = base.Fsm.GetOwnerDefaultTarget(mpGeneratorObject);

            this.mpGenerator = sendObj.GetComponent<MPGenerator>();

            if(this.mpGenerator != null)
            {
            mpGenerator.TriggerTimer = true;
            }
	    }

	    public override void OnExit()
	    {
	    }
	}
}
