/*
 * FSM action that deactivates the root object's child named "Shadow" while its state is active and
 * reactivates it on exit.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class UnitInitial : FsmStateAction
	{
		#region Fields

		[Tooltip("Character root transform.")]
		[RequiredField]
		public FsmOwnerDefault rootObject;

        private UISprite   shadow;

        private GameObject shadowObj;
		
        #endregion

		public override void Reset() {
            rootObject = null;
        }

		public override void OnEnter() {
			var go = Fsm.GetOwnerDefaultTarget(rootObject);
            var shadowTransform = go.transform.Find ("Shadow");
            // If there is no such child, both entry and exit do nothing.
            shadowObj = shadowTransform != null ? shadowTransform.gameObject : null;
			if (shadowObj != null)
            {
                shadowObj.SetActive (false);
            }
        }

        /// <summary>
        /// Reactivates the shadow even if it was already inactive before the state was entered.
        /// </summary>
        public override void OnExit() {
            if (shadowObj != null) {
                shadowObj.SetActive (true);
            }
        }
    }
}
