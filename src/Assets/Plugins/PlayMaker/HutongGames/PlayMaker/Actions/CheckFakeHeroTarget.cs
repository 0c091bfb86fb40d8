/*
 * A PlayMaker action that picks one movement or attack event for a character on every fixed
 * update, fires it, and finishes once an event is sent. On entry it caches the root transform, the
 * MeleeAttack and RangedAttack of the character, and a Vision component. It also caches an
 * EnvManager, shared by all instances and found on the GameCore object. The checks run in priority
 * order: move back while left of the background bound, then melee, then ranged, then go forward or
 * cool down.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class CheckFakeHeroTarget : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Root.")]
		public FsmOwnerDefault root;
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;
		[RequiredField]
		[CheckForComponent(typeof(Vision))]
		[Tooltip("Vision.")]
		public FsmOwnerDefault visionObject;
		[Tooltip("Event to send when needs cooldown.")]
		public FsmEvent cooldownEvent;
		[Tooltip("Event to send when needs melee attack.")]
		public FsmEvent meleeAttackEvent;
		[Tooltip("Event to send when needs ranged attack.")]
		public FsmEvent rangedAttackEvent;
		[Tooltip("Event to send when needs going forward.")]
		public FsmEvent goForwardEvent;
		[Tooltip("Event to send when needs going backward.")]
		public FsmEvent goBackwardEvent;
		[Tooltip("Event to send when needs stepping backward.")]
		public FsmEvent stepBackwardEvent;
		
		MeleeAttack meleeAttack;
		RangedAttack rangedAttack;
		Vision vision;
		GamePlayMode gamePlayMode;
		UnityEngine.Transform transform;
		
		/// <summary>
		/// This field is static, so every instance shares one lookup, and the lookup runs only
		/// while the field is still null.
		/// </summary>
		static EnvManager envManager = null;
		
		public override void Reset()
		{
			root = null;
			gameObject = null;
			visionObject = null;
			cooldownEvent = null;
			meleeAttackEvent = null;
			rangedAttackEvent = null;
			goForwardEvent = null;
			stepBackwardEvent = null;
		}
		
		public override void OnEnter()
		{
			// The x position of this root transform is compared against the right edge of the
			// background bound, BgBound.xMax.
			transform = Fsm.GetOwnerDefaultTarget(root).GetComponent< UnityEngine.Transform >();
			
			
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			meleeAttack = go.GetComponent<MeleeAttack>();
			rangedAttack = go.GetComponent<RangedAttack>();
			GameObject visionGo = Fsm.GetOwnerDefaultTarget(visionObject);
			vision = visionGo.GetComponent<Vision>();
			
			if(envManager == null)
				envManager = GameObject.Find("GameCore").GetComponent<EnvManager>();
			
			// This is stored only when a profile manager exists; otherwise the field keeps its
			// previous value.
			if(Manager.UserProfileManager != null)
				gamePlayMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
		}
		
		/// <summary>
		/// The check runs on each physics step until an event fires and Finish is called.
		/// </summary>
		public override void OnFixedUpdate()
		{
			DoCheckTarget();
		}
		
		void DoCheckTarget()
		{
			bool bOutputCooldown = true;
			
			// A right-hand target seen while the root is left of BgBound.xMax always ends this
			// check. If goBackwardEvent is unset, nothing fires and the check repeats on the next
			// step.
			if(vision != null && vision.HasRightTarget && envManager != null)
			{				
				if(transform.position.x < envManager.BgBound.xMax)
				{
					if(goBackwardEvent != null)
					{
						Fsm.Event(goBackwardEvent);
						Finish();
					}
					return;
				}
			}
			
			if(meleeAttack != null && meleeAttack.HasTarget)
			{
				if(transform.position.x < envManager.BgBound.xMax)
				{
					if(goBackwardEvent != null)
					{
						Fsm.Event(goBackwardEvent);
						Finish();
					}
						
					return;
				}
				
				// When melee has a target but cannot attack yet, the flag is cleared. The ending
				// then sends cooldownEvent instead of goForwardEvent.
				if(meleeAttack.CanAttack)
				{
					if(meleeAttackEvent != null)
					{
						Fsm.Event(meleeAttackEvent);
						Finish();
					}
					
					return;
				}
				else
				{
					bOutputCooldown = false;
				}
			}
			else if(rangedAttack != null && rangedAttack.HasTarget)
			{
				// Ranged is only consulted when melee has no target. A ranged target that cannot
				// be attacked yet sends a step back instead of a cooldown, and either way the
				// check ends here.
				if(rangedAttack.CanAttack)
				{
					if(rangedAttackEvent != null)
					{
						Fsm.Event(rangedAttackEvent);
						Finish();
					}
					
					return;
				}
				else
				{
					if(stepBackwardEvent != null)
					{
						Fsm.Event(stepBackwardEvent);
						Finish();
					}
				}
				
				return;
			}
			
			// This point is reached with no usable target, which means go forward, or with melee
			// on cooldown, which means cool down.
			if(bOutputCooldown == true)
			{
				// Send go forward.
				if(goForwardEvent != null)
				{
					Fsm.Event(goForwardEvent);
					Finish();
				}
			}
			else
			{
				// Last result is cooldown.
				if(cooldownEvent != null)
				{
					Fsm.Event(cooldownEvent);
					Finish();
				}
			}
		}
	}
}
