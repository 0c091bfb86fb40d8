/*
 * A PlayMaker state action that, once on state entry, looks up the RangedAttack component on the
 * target object and tells it to accumulate its combo. If the object has no RangedAttack, nothing
 * happens.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Accumulate combo of melee attack.")]
	public class AccumulateRangedCombo : FsmStateAction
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
			
			RangedAttack aRangedAttack = go.GetComponent<RangedAttack>();
			
			if(aRangedAttack != null)
				aRangedAttack.AccumulateCombo();
		}
	}
}
