/*
 * A PlayMaker action that, while its state is active, advances the target's MeleeAttack cooldown
 * on each fixed update. Awake enables fixed-update handling and OnEnter caches the component.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownMeleeAttack : FsmStateAction
	{
		[Tooltip("Character to cool down.")]
		[CheckForComponent(typeof(Character))]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		MeleeAttack meleeAttack;
		
		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void Awake()
		{
			Fsm.HandleFixedUpdate = true;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			meleeAttack = go.GetComponent<MeleeAttack>();
		}
		
		public override void OnFixedUpdate()
		{
			// Inside a fixed update, Unity's Time.deltaTime returns the fixed timestep, so the
			// cooldown drains by one physics step per call.
			if(meleeAttack != null)
				meleeAttack.CoolDown(Time.deltaTime);
		}
	}
}
