/*
 * Advances the target's PowerAttack cooldown by the fixed timestep on every physics step while the
 * state is active. The component is cached once in OnEnter. The update does nothing when it is
 * absent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Attack consumed by magician(range)
	/// </summary>
	[ActionCategory(ActionCategory.Game)]
  [Tooltip(" on a Game Object.")]
	public class CoolDownPowerAttack : FsmStateAction
	{
    [Tooltip("Character to cool down.")]
    [RequiredField]
    public FsmOwnerDefault gameObject;

    private PowerAttack powerAttack;

		public override void Reset()
		{
			gameObject = null;
		}

    public override void Awake()
    {
      // Needed so that OnFixedUpdate is called at all.
      Fsm.HandleFixedUpdate = true;
    }

    public override void OnEnter()
    {
      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      powerAttack = go.GetComponent<PowerAttack>();
    }

    public override void OnFixedUpdate()
    {
      if (powerAttack != null)
      {
        // Time.deltaTime here equals the fixed timestep, because Unity reads it inside a fixed
        // step.
        powerAttack.CoolDown(Time.deltaTime);
      }
    }
	}
}
