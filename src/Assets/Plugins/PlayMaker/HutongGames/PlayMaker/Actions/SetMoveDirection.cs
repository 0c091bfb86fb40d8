/*
 * FSM action that writes a fixed Character.Direction into the target character's MoveDirection on
 * entry and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class SetMoveDirection : FsmStateAction
	{
		#region Fields

		[RequiredField]
		[CheckForComponent(typeof(Character))]
        public FsmOwnerDefault characterObject;

        [RequiredField]
        public Character.Direction moveDirection;

		#endregion

		public override void Reset()
		{
            characterObject = null;
            moveDirection = Character.Direction.None;
		}

		public override void OnEnter()
		{
			DoSetMoveDirection();

			Finish();
		}

		void DoSetMoveDirection ()
		{
			var go = Fsm.GetOwnerDefaultTarget(characterObject);

			// A missing object or Character component leaves everything unchanged, and Finish is
			// still called.
			if (go != null) {
				var character = go.GetComponent<Character>();
				if (character != null) {
					character.MoveDirection = moveDirection;
				}
			}
		}
	}
}
