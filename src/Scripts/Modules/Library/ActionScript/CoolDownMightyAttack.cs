/*
 * Advances a MightyAttack cooldown on each physics step while this state is active. OnEnter caches
 * the component from the target object. OnFixedUpdate passes the step time to CoolDown, and skips
 * the call when the object has no MightyAttack.
 */
namespace HutongGames.PlayMaker.Actions
{
  using UnityEngine;
  using HutongGames.PlayMaker;


  /// <summary>
  /// Attack consumed by soldier(meelee)
  /// </summary>
  [ActionCategory(ActionCategory.Game)]
  [Tooltip(" on a Game Object.")]
  public class CoolDownMightyAttack : FsmStateAction
  {
    [CheckForComponent(typeof(Character))]
    [Tooltip("Character to cool down.")]
    [RequiredField]
    public FsmOwnerDefault gameObject;

    private MightyAttack mightyAttack;

    public override void Reset()
    {
      gameObject = null;
    }

    public override void Awake()
    {
      // Without this flag the FSM never calls OnFixedUpdate, and the cooldown would not advance.
      Fsm.HandleFixedUpdate = true;
    }

    public override void OnEnter()
    {
      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      mightyAttack = go.GetComponent<MightyAttack>();
    }

    public override void OnFixedUpdate()
    {
      if (mightyAttack != null)
      {
        // Inside a fixed step, Unity's Time.deltaTime returns the fixed timestep, so each call
        // advances by one physics interval.
        mightyAttack.CoolDown(Time.deltaTime);
      }
    }

  }
}
