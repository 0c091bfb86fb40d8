/*
 * FSM action that sets a Unit's IsVisible from the visible field on entry and finishes at once. By
 * default it restores the earlier visibility when the state exits.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class SetUnitVisibility : FsmStateAction
	{
		#region Fields

		[RequiredField]
		[CheckForComponent(typeof(Unit))]
		public FsmOwnerDefault gameObject;

		[Tooltip("Should the object be set to visible or invisible?")]
		public FsmBool visible;

		[Tooltip("Resets to the initial visibility once\nit leaves the state")]
		public bool resetOnExit;

        private Unit unit;
        /// <summary>
        /// Captured in DoSetVisibility just before the new value is written, and written back in
        /// OnExit.
        /// </summary>
        private bool initialVisibility;

		#endregion

		public override void Reset()
		{
			gameObject   = null;
			visible      = false;
			resetOnExit  = true;
            unit = null;
            initialVisibility = false;
		}

		public override void OnEnter()
		{
			DoSetVisibility(Fsm.GetOwnerDefaultTarget(gameObject));

			Finish();
		}

        void DoSetVisibility(GameObject go)
		{
			// A null target returns quietly. An object without a Unit logs an error and leaves
			// unit null, so OnExit restores nothing.
			if (go == null)
			{
				return;
			}

            unit = go.GetComponent<Unit>();
			if (unit == null)
			{
				LogError("Missing Component!");
				return;
			}

			// store state so we can reset it later

            initialVisibility = unit.IsVisible;

            // set new value

            unit.IsVisible = visible.Value;
		}

		public override void OnExit()
		{
			if (resetOnExit && unit != null)
			{
				unit.IsVisible = initialVisibility;
			}
		}
	}
}
