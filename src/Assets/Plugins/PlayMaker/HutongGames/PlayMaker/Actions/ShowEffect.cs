/*
 * FSM action that, on entering its state, instantiates the effect prefab at the unit's position
 * plus the configured offset, at z -100 and with no rotation. It never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Update appearance.")]
	public class ShowEffect : FsmStateAction
	{
        #region Fields
		[RequiredField]
		[Tooltip ("Unit.")]
		public FsmOwnerDefault gameObject;
        public GameObject effect;
        public Vector2 position;

        private Unit unit;
        #endregion

        public override void Reset() {
            gameObject = null;
            position = Vector2.zero;
            unit = null;
        }

		public override void OnEnter()
		{
            var go = Fsm.GetOwnerDefaultTarget (gameObject);
            unit = go.GetComponent<Unit>();

            DoShowEffect();
		}

        private void DoShowEffect() {
            // The offset is in world units and isn't mirrored with the unit's facing. Example: a
            // unit at (100, 20) with position (0, 50) gives (100, 70, -100).
            var pos = new Vector3(unit.UnitTransform.position.x + position.x, 
                                  unit.UnitTransform.position.y + position.y,
                                  -100f);

            Object.Instantiate (effect, pos, Quaternion.identity);
        }
    }
}
