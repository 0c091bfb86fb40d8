/*
 * Drives a repeat loop through the FSM int "loopTime": each entry copies the definition's
 * "animation" into the FSM string "animationName", decrements the count, and fires performEvent
 * while it is still zero or more, otherwise endEvent. With loopTime 2 from CheckActorBehavior,
 * entries give 1, 0, then -1, so the animation runs twice before endEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.ScriptControl)]
    public class SetupPerform : FsmStateAction
    {
        public FsmInt actionID;
        public int loopTime;

        public FsmEvent performEvent;
        public FsmEvent endEvent;

        public override void OnEnter()
        {
            Definition actionDefine = Manager.DramaDirector.getActionDefinition(actionID.Value);
            // get animation name
            if (actionDefine.AttributeMap["animation"] != null)
            {
                base.Fsm.GetFsmString("animationName").Value = actionDefine.GetAttributeValue("animation");
            }
            else
            {
                // Without an "animation" attribute the loop ends at once and loopTime is left
                // untouched.
                Fsm.Event(endEvent);
                return;
            }

            // get loop time
            loopTime = base.Fsm.GetFsmInt("loopTime").Value;

            loopTime--;

            if (loopTime < 0)
            {
                Fsm.Event(endEvent);
            }
            else
            {
                // Written back only while non-negative, so after endEvent the FSM variable is left
                // at 0.
                Fsm.GetFsmInt("loopTime").Value = loopTime;
                base.Fsm.Event(performEvent);
            }
        }
    }
}
