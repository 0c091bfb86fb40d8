/*
 * PlayMaker action exposing a character target and an event; entering its state runs no code and
 * sends no event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	public class TurnActorDirection : FsmStateAction
	{
		public FsmOwnerDefault characterObject;
		public FsmEvent sendEvent;
		
		public override void OnEnter()
		{
			
		}
	}
}
