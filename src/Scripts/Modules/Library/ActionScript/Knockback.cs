/*
 * Triggers a knockback on the target character when its state is entered. OnEnter resolves the
 * target, caches its Character component and calls Knockback once. The action sends no event and
 * does not call Finish, so leaving the state depends on the FSM's other actions or transitions.
 */
namespace HutongGames.PlayMaker.Actions
{
  using UnityEngine;

  /// <summary>
  /// Accumulate combo of melee attack.
  /// </summary>
  [ActionCategory(ActionCategory.Game)]
  [Tooltip("Accumulate combo of melee attack.")]
  public class Knockback : FsmStateAction
  {
    [CheckForComponent(typeof(Character))]
    [Tooltip("Character to cool down.")]
    [RequiredField]
    public FsmOwnerDefault gameObject;

    private Character character;
    private EnvManager envManager;

    public override void Reset()
    {
      gameObject = null;
    }

    public override void OnEnter()
    {
      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      character = go.GetComponent<Character>();
      // Any further knockback behaviour belongs to Character.
      character.Knockback();
    }

    private void BoundInMap()
    {
      if (character != null)
      {
        if (character.UnitOwner == UnitOwner.Player)
        {
          envManager.BoundInMap(character.UnitTransform.parent.gameObject, -1, 0);
        }
        else
        {
          envManager.BoundInMap(character.UnitTransform.parent.gameObject, 0, -1);
        }
      }
    }

    public override void OnFixedUpdate()
    {

    }
  }
}
