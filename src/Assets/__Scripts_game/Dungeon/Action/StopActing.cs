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
				
				
				Character go = scriptObject.Value.GetComponent<Character>();
				go.MoveDirection = Character.Direction.None;
				go.Fsm.enabled = true;
				
				go.Fsm.SendEvent("START_IDLE");
				
				Radical.ActivateChildren(go.transform);
			}
		}
		
		private void EndPerformance()
		{
			Transform transporter = Fsm.GetOwnerDefaultTarget(ownerObject).transform;
			
			FSMEnentTransporter th = transporter.GetComponent<FSMEnentTransporter>();
			th.trggerBoolEvent(!waitForNext.Value);
		}
	}
}
