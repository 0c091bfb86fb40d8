/*
 * FSM action that, on entering its state, calls ResetCombo on the owner's RangedAttack component
 * if it has one. It never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
    [Tooltip ("Reset combo of ranged attack.")]
    public class ResetRangedCombo : FsmStateAction
    {
	    #region Fields

	    [RequiredField]
	    [Tooltip ("Character to cool down.")]
	    public FsmOwnerDefault gameObject;

	    #endregion

	    public override void Reset ()
	    {
		    gameObject = null;
	    }

	    public override void OnEnter()
	    {
	        var go = Fsm.GetOwnerDefaultTarget (gameObject);
	        var rangedAttack = go.GetComponent<RangedAttack>();

	        // An owner without a RangedAttack is skipped silently.
	        if (rangedAttack != null) {
	            rangedAttack.ResetCombo();
	        }
	    }
    }
}
