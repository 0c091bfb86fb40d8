/*
 * A PlayMaker action that fires sendEvent and finishes once the character's movement state differs
 * from yesOrNo. It checks once on entry and again every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Check if a character need move and send an event.")]
	public class CheckNeedMove : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to check.")]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;
		[Tooltip("Need or not?")]
		public FsmBool yesOrNo;
		[Tooltip("Event to send.")]
		public FsmEvent sendEvent;
		
		Character character;
        SkeletonAnimation charAniamtion;
		public override void Reset()
		{
			gameObject = null;
			yesOrNo = null;
			sendEvent = null;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			character = go.GetComponent<Character>();
			DoCheckNeedMove();
		}
		
		public override void OnUpdate()
		{
			DoCheckNeedMove();
		}
		
		void DoCheckNeedMove()
		{
			// With yesOrNo true, the event fires while the character moves, meaning MoveDirection
			// is not None. With yesOrNo false, it fires while the character stands still.
			if(character != null && (character.MoveDirection == Character.Direction.None) != yesOrNo.Value )
			{

                // A character playing its Knockdown animation never triggers the moving case, so
                // the check retries on the next frame.
                if (character.CharAnimation.animationName.Equals("Knockdown") && yesOrNo.Value)
                    return;

                Fsm.Event(sendEvent);
                Finish();
			}
		}
	}
}
