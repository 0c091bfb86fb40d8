/*
 * Variant of CheckTarget that, on each fixed update, sends one event chosen from boss-action
 * readiness and idle-target state, then finishes. OnEnter caches BossAction and IdleAction from
 * the owner. It runs the check right away only when Manager.UserProfileManager is null.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory (ActionCategory.GameLogic)]
    [Tooltip ("Check if a character can attack and send an event.")]
    public class SECheckTarget : CheckTarget
    {
        #region Fields
        [Tooltip ("Event to send when boss start its action.")]
        public FsmEvent bossActionEvent;

        #endregion

        private BossAction bossAction;

        public override void Reset() {
            gameObject       = null;
            noTargetsEvent   = null;
            cooldownEvent    = null;
        }

        public override void Awake() {
            // Turns on OnFixedUpdate callbacks for this FSM.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter() {
            var go = Fsm.GetOwnerDefaultTarget (gameObject);
            bossAction = go.GetComponent<BossAction>();
            idleAction = go.GetComponent<IdleAction>();

            if (Manager.UserProfileManager == null) {
                DoCheckTarget();
            }
        }

        public override void OnFixedUpdate() {
            DoCheckTarget();
        }

        private void DoCheckTarget() {
            bool bNoTarget = true;

            // A ready boss action that needs to be used wins over everything else. One that can
            // attack but need not be used counts as having a target.
            if (bossAction != null && bossAction.CanAttack) {
                if (bossAction.NeedToUse) {
                    Fsm.Event (bossActionEvent);
                    Finish();
                    return;
                } else {
                    bNoTarget = false;
                }
            }

            if (idleAction != null && idleAction.HasTarget) {
                bNoTarget = false;
            }

            // When the chosen event is null the action doesn't finish, so it checks again on the
            // next fixed update.
            if (bNoTarget) {
                if (noTargetsEvent != null) {
                    Fsm.Event(noTargetsEvent);
                    Finish();
                }
            } else {
                if (cooldownEvent != null) {
                    Fsm.Event(cooldownEvent);
                    Finish();
                }
            }
        }
    }
}
