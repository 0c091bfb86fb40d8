/*
 * Looks up a story action's definition by ID, parses its "actionType" attribute as an
 * ACTORBEHAVIOR, and fires the FSM event for that behavior as soon as the state is entered. For
 * PERFORM it first copies the definition's "loopTime" attribute into the FSM int "loopTime", which
 * SetupPerform then reads and counts down.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{    
    [ActionCategory(ActionCategory.ScriptControl)]    
    [Tooltip("Check Actor Behavior in Story Telling Mode.")]    
    public class CheckActorBehavior : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public FsmInt actionID;

        [Tooltip("Event to send when needs walk.")]
        public FsmEvent walkEvent;

        [Tooltip("Event to send when needs talk.")]
        public FsmEvent talkEvent;
        
        [Tooltip("Event to send when needs leave.")]
        public FsmEvent leaveEvent;
        
        [Tooltip("Event to send when needs play.")]
        public FsmEvent playEvent;

        [Tooltip("Event to send when needs wait.")]
        public FsmEvent waitEvent;

        [Tooltip("Event to send when needs perform.")]
        public FsmEvent performEvent;

        public override void OnEnter()
        {
            base.OnEnter();

            Definition actionDefine = Manager.DramaDirector.getActionDefinition(actionID.Value);
            // Enum.Parse is called with ignoreCase true, so "walk" and "WALK" both match; a string
            // that names no member throws here and never reaches the default case.
            ACTORBEHAVIOR behav = (ACTORBEHAVIOR)
                System.Enum.Parse(typeof(ACTORBEHAVIOR), actionDefine.GetAttributeValue("actionType"), true);
            switch (behav)
            {
                // NONE sends no event, so the FSM stays in this state until something else moves
                // it on.
                case ACTORBEHAVIOR.NONE: break;
                case ACTORBEHAVIOR.WALK: Fsm.Event(walkEvent); break;
                case ACTORBEHAVIOR.TALK: Fsm.Event(talkEvent); break;
                // TURN is routed to leaveEvent; the case name and the event name differ.
                case ACTORBEHAVIOR.TURN: Fsm.Event(leaveEvent); break;
                case ACTORBEHAVIOR.PLAY: Fsm.Event(playEvent); break;
                case ACTORBEHAVIOR.WAIT: Fsm.Event(waitEvent); break;
                case ACTORBEHAVIOR.PERFORM:
                    // loopTime is written before performEvent fires, so the next state already
                    // sees the count; a missing or non-numeric attribute makes int.Parse throw and
                    // no event is sent.
                    base.Fsm.GetFsmInt("loopTime").Value = int.Parse(actionDefine.GetAttributeValue("loopTime"));
                    Fsm.Event(performEvent); 
                    break;
                default: break;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }
    }
}
