/*
 * FSM action that moves a unit's parent transform on entry. With toHeroFloor it sets the parent's
 * local position to x 0 and the main camera's y. Otherwise, unless useLastStand is set, it resets
 * the parent's local position to x 0, y 0. The local z is kept in every case.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameLogic)]
    [Tooltip ("Just go to hell.")]
	public class SetUnitToFloorPosition : FsmStateAction
	{
		#region Fields

		[RequiredField]
        [CheckForComponent (typeof (Unit))]
        [Tooltip ("Character ")]
		public FsmOwnerDefault gameObject;

        [RequiredField]
        [CheckForComponent (typeof (FsmBool))]
        [Tooltip ("to hero floor?")]
        public FsmBool toHeroFloor;

        [RequiredField]
        [CheckForComponent (typeof (FsmBool))]
        [Tooltip ("use last stant Position?")]
        public FsmBool useLastStand;

        private EnvManager  envManager;
        private UnitManager unitManager;
        #endregion

        public override void Reset()
		{
            gameObject = null;
		}

		public override void OnEnter()
		{
            var go   = Fsm.GetOwnerDefaultTarget(gameObject);
            var unit = go.GetComponent<Unit>();

            // Only this branch looks up the GameCore object, and it stores that object's
            // EnvManager and UnitManager in fields.
            if (toHeroFloor.Value) {
                var gameCore = GameObject.Find ("GameCore");
                if (gameCore != null) {
                    envManager  = gameCore.GetComponent<EnvManager>();
                    unitManager = gameCore.GetComponent<UnitManager>();
                }

                var camPos = Camera.main.transform.position;
                go.transform.parent.localPosition = new Vector3(0, camPos.y, go.transform.parent.localPosition.z);
            } else {
                // With useLastStand true nothing moves, so the unit stays where it last stood.
                if (!useLastStand.Value) {
                    unit.transform.parent.localPosition = new Vector3(0, 0, unit.transform.parent.localPosition.z);
                }
            }

		}
	}
}
