/*
 * A PlayMaker action that waits for the SummoningSpell on the target object to report
 * ReachedMarker, then fires summoningEvent and finishes. It checks once on entry and again on
 * every fixed update, so a marker that is already reached fires immediately.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class CheckMarker : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(SummoningSpell))]		
		public FsmOwnerDefault gameObject;
		public FsmEvent summoningEvent;

		SummoningSpell summoningSpell;
		
		public override void Reset()
		{
			gameObject = null;			
			summoningEvent = null;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			summoningSpell = go.GetComponent<SummoningSpell>();
			DoCheckMarker();
		}
		
		public override void OnFixedUpdate()
		{
			DoCheckMarker();
		}
		
		void DoCheckMarker()
		{
			if(summoningSpell.ReachedMarker)
			{
				Fsm.Event(summoningEvent);
				Finish();
				
				return;
			}
		}
	}
}
