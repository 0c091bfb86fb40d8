/*
 * FSM action that, on entering its state, caches the owner's Unit and legacy Animation components
 * and sets the unit's LastAnimationName to "Idle". Its per-update hook has an empty body.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Update appearance.")]
	public class UpdateAppearance : FsmStateAction
	{
		#region Fields

        /// <summary>
        /// The value written into Unit.LastAnimationName on entry.
        /// </summary>
        const string IDLE_ANIMATION_NAME = "Idle";
        const string HALF_ANIMATION_NAME = "Half";


        [RequiredField]
		[Tooltip ("Unit.")]
		public FsmOwnerDefault gameObject;

        private Unit unit;
        private Animation animation;
		#endregion

        public override void Reset() {
            gameObject = null;
            unit = null;
            animation = null;
        }

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget (gameObject);
			unit = go.GetComponent<Unit>();
            animation = go.animation;
            unit.LastAnimationName = IDLE_ANIMATION_NAME;
		}

        public override void OnUpdate() {
        }
    }
}
