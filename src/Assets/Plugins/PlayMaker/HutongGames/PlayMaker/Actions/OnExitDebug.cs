/*
 * Fires sendEvent when its state exits rather than when it enters, then writes a fixed line to the
 * Unity log.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{    
    [ActionCategory(ActionCategory.ScriptControl)]    
    [Tooltip("Check if a character can attack and send an event.")]    
    public class OnExitDebug : FsmStateAction
    {
        public FsmEvent sendEvent;

        public override void OnExit()
        {
            Fsm.Event(sendEvent);

            Debug.Log("OnExitDebug OnExit");
        }
    }
}
