/*
 * When its state is entered, looks up the target's Unit component and calls its GoToHell. The
 * action keeps no state of its own and does not call Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  /// <summary>
	/// Character goto hell...
	/// </summary>
	[ActionCategory(ActionCategory.Game)]
  [Tooltip("Just go to hell.")]
  public class GoToHell : FsmStateAction
	{
    [RequiredField]
    [Tooltip("Character going to hell.")]
    [CheckForComponent(typeof(Unit))]
    public FsmOwnerDefault gameObject;

    private EnvManager envManager;
    private UnitManager unitManager;

    public override void Reset()
    {
      gameObject = null;
    }

    public override void OnEnter()
    {
    var go = Fsm.GetOwnerDefaultTarget(gameObject);
    var unit = go.GetComponent<Unit>();
    // Any further handling happens inside Unit, not in this action.
    unit.GoToHell();
    }
  }
}
