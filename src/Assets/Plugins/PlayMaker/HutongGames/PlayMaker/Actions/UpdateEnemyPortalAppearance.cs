/*
 * FSM action that caches the owner's Unit component when its state is entered. It also holds idle
 * and half GameObject references as inspector fields.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Update appearance.")]
	public class UpdateEnemyPortalAppearance : FsmStateAction
	{
		#region Fields

        [RequiredField]
		[Tooltip("Unit.")]
		public FsmOwnerDefault gameObject;

        public GameObject idleGameObject;
        public GameObject halfGameObject;

        private Unit unit;
		#endregion

        /// <summary>
        /// Reset clears the target and idleGameObject, but halfGameObject keeps its value.
        /// </summary>
        public override void Reset() {
            gameObject = null;
            idleGameObject = null;
        }

		public override void OnEnter()
		{
            var go = Fsm.GetOwnerDefaultTarget (gameObject);
            unit = go.GetComponent<Unit>();
		}
    }
}
