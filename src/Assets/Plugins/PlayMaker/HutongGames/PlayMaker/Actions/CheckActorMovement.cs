/*
 * Watches a target's local position once the state is entered and fires sendEvent when it has
 * moved at least targetDistance along one axis, in either direction.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.ScriptControl)]
    [Tooltip("Check Actor Movement in Story Telling Mode.")]
    public class CheckActorMovement : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public Direction moveDirection = Direction.Horizontal;
        public FsmFloat targetDistance;
        public FsmEvent sendEvent;

        private Transform targetTransform;
        private Vector3 startTransform;

        public float currentDistanceSum = 0;

        public override void OnEnter()
        {
            base.OnEnter();
            targetTransform = Fsm.GetOwnerDefaultTarget(gameObject).transform;
            // The start position is stored at entry, so distance is measured from where the target
            // was then, not from its parent's origin.
            startTransform = targetTransform.localPosition;

            // Cleared on every entry so a value left from an earlier run of this state is not
            // carried over.
            currentDistanceSum = 0;
        }
        
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (moveDirection == Direction.Horizontal)
            {
                currentDistanceSum = targetTransform.localPosition.x - startTransform.x;
            }
            else
            {
                currentDistanceSum = targetTransform.localPosition.y - startTransform.y;
            }

            // Abs lets movement either way count: start x 2, now -1.5 gives -3.5, which meets a
            // target of 3. The event is sent again on every frame while this holds, until the FSM
            // leaves the state.
            if (Mathf.Abs(currentDistanceSum) >= targetDistance.Value)
            {
                Fsm.Event(sendEvent);
            }
        }

        public enum Direction
        {
            Horizontal,
            Vertical
        }
    }
}
