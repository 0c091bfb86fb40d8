/*
 * FSM action that, on entering its state, calls ResetCombo on the owner's MeleeAttack component if
 * it has one. It never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
    [Tooltip ("Reset combo of melee attack.")]
    public class ResetMeleeCombo : FsmStateAction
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
	        var meleeAttack = go.GetComponent<MeleeAttack>();

	        // An owner without a MeleeAttack is skipped silently.
	        if (meleeAttack != null) {
	            meleeAttack.ResetCombo();
	        }
	    }
    }
}
