/*
 * Advances the target's RangedAttack cooldown once per physics step while this state runs. OnEnter
 * looks up the component and OnFixedUpdate feeds it the step time, doing nothing when the target
 * has none.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Attack consumed by shooter(range)
	/// </summary>
	[ActionCategory(ActionCategory.Game)]
  [Tooltip(" on a Game Object.")]
	public class CoolDownRangedAttack : FsmStateAction
	{
    [CheckForComponent(typeof(Character))]
    [Tooltip("Character to cool down.")]
    [RequiredField]
    public FsmOwnerDefault gameObject;

    private RangedAttack rangedAttack;

		public override void Reset()
		{
			gameObject = null;
		}

    public override void Awake()
    {
      // Opts this FSM into fixed-step callbacks; otherwise OnFixedUpdate never runs.
      Fsm.HandleFixedUpdate = true;
    }

    public override void OnEnter()
    {
      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      // GetComponent yields null when the component is absent, which the null check in
      // OnFixedUpdate guards against.
      rangedAttack = go.GetComponent<RangedAttack>();
    }

    public override void OnFixedUpdate()
    {
      if (rangedAttack != null)
      {
        rangedAttack.CoolDown(Time.deltaTime);
      }
    }
	}
}
