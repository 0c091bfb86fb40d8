/*
 * A PlayMaker action that, while its state is active, advances the target's BossAction cooldown by
 * Time.deltaTime on every fixed update. Awake enables fixed-update handling and OnEnter caches the
 * component. If the component is missing, nothing happens.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownBossAction : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;

        private BossAction bossAction;	
		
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
            bossAction = go.GetComponent<BossAction>();
		}
		
		public override void OnFixedUpdate()
		{
			if(bossAction != null)
                bossAction.CoolDown(Time.deltaTime);
		}
	}
}
