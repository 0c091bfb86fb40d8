/*
 * FSM action that checks a unit's animation state on every fixed update and sends dieEvent once
 * that state reports complete.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
    public class WaitToDie : FsmStateAction
    {
        #region Fields

        [RequiredField]
        [Tooltip("Unit.")]
        public FsmOwnerDefault gameObject;

        [Tooltip ("Event to send when die.")]
        public FsmEvent dieEvent;

        private Unit unit;
        #endregion

        public override void Reset() {
            gameObject = null;
        }

        public override void Awake() {
            // Needed for OnFixedUpdate to be called at all.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter() {
            var go = Fsm.GetOwnerDefaultTarget (gameObject);
            unit = go.GetComponent<Unit>();
        }

        public override void OnFixedUpdate()
        {
            // The action never calls Finish, so dieEvent is sent again on each fixed update while
            // the state stays active and the animation is complete.
            if (unit.CharAnimation.state.IsComplete()) {
                Fsm.Event (dieEvent);
            }
        }
    }
}
