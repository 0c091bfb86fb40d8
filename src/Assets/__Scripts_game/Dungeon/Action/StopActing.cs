/*
 * Ends a storytelling performance for a PlayMaker state. It first signals the owner's event
 * transporter. Unless waitForNext is set, it then hands control from the owner's script FSM back
 * to the actor's own FSM and sends that FSM to idle.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Check Actor Behavior in Story Telling Mode.")]
	public class StopActing : FsmStateAction
	{
		public FsmOwnerDefault ownerObject;
		public FsmGameObject scriptObject;
		public FsmInt actionID;
		public FsmBool waitForNext = false;
		
		public override void OnEnter()
		{
			base.OnEnter();
			
			EndPerformance();
			
			if(!waitForNext.Value)
			{
				PlayMakerFSM fsm = Fsm.GetOwnerDefaultTarget(ownerObject).GetComponent<PlayMakerFSM>();
				fsm.enabled = false;
				
				
				Character actor = scriptObject.Value.GetComponent<Character>();
				actor.MoveDirection = Character.Direction.None;
				actor.Fsm.enabled = true;
				
				actor.Fsm.SendEvent("START_IDLE");
				
				Radical.ActivateChildren(actor.transform);
			}
		}
		
		private void EndPerformance()
		{
			Transform transporter = Fsm.GetOwnerDefaultTarget(ownerObject).transform;
			
			FSMEnentTransporter eventTransporter = transporter.GetComponent<FSMEnentTransporter>();
			// The transporter receives the inverse of waitForNext, so true is sent exactly when
			// the hand-back below also runs.
			eventTransporter.trggerBoolEvent(!waitForNext.Value);
		}
	}
}
