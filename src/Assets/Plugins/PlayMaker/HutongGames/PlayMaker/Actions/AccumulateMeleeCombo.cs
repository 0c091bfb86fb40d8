/*
 * A PlayMaker state action that, once on state entry, looks up the MeleeAttack component on the
 * target object and tells it to accumulate its combo. If the object has no MeleeAttack, nothing
 * happens.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Accumulate combo of melee attack.")]
	public class AccumulateMeleeCombo : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		
		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			MeleeAttack aMeleeAttack = go.GetComponent<MeleeAttack>();
			
			if(aMeleeAttack != null)
				aMeleeAttack.AccumulateCombo();
		}
	}
}
