/*
 * A PlayMaker action that, once on state entry, fires visibleEvent when the target's renderer is
 * enabled and invisibleEvent when it is disabled. It reads the renderer's enabled flag, not
 * whether the object is on screen. Nothing is sent if the object or its renderer is missing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip(" on a Game Object.")]
	public class CheckVisibility : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Event to send when visible.")]
		public FsmEvent visibleEvent;
		[Tooltip("Event to send when invisible.")]
		public FsmEvent invisibleEvent;
		
		public override void Reset()
		{
			gameObject = null;
			
			visibleEvent = null;
			invisibleEvent = null;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			if(go != null && go.renderer != null)
			{
                if (go.renderer.enabled)
				{
					if(visibleEvent != null)
						Fsm.Event(visibleEvent);
				}
				else
				{
					if(invisibleEvent != null)
						Fsm.Event(invisibleEvent);
				}
			}
		}
	}
}
