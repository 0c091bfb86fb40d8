/*
 * PlayMaker action that fires sendEvent as soon as its state is entered, and does nothing when no
 * event is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Control a character.")]
    public class InitGame: FsmStateAction
    {
        public FsmEvent sendEvent;
        
        public override void Reset() {
            sendEvent = null;
        }
        
        public override void OnEnter() {
            if (sendEvent != null) {
                Fsm.Event(sendEvent);
            }
        }
    }
}
