/*
 * A PlayMaker action that, while its state is active, advances the target's HealingSpell cooldown
 * on each fixed update. Awake enables fixed-update handling and OnEnter caches the component. If
 * the component is missing, nothing happens.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownHealingSpell : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;
		
		HealingSpell healingSpell;
		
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
			healingSpell = go.GetComponent<HealingSpell>();
		}
		
		public override void OnFixedUpdate()
		{
			if(healingSpell != null)
				healingSpell.CoolDown(Time.deltaTime);
		}
	}
}
