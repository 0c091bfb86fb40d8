/*
 * A PlayMaker action that picks the character's next combat event by priority, fires it, and
 * finishes once one is sent. On entry it caches whichever of HealingSpell, MeleeAttack,
 * MightyAttack, PowerAttack, RangedAttack and IdleAction the object has. It checks right away only
 * in PVE, in FakePVP, or when there is no profile manager, and after that it rechecks every fixed
 * update. The priority order is healing, mighty, power, then melee or ranged. A shared flag then
 * decides between noTargetsEvent and cooldownEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class CheckTarget : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Event to send when no targets.")]
		public FsmEvent noTargetsEvent;
		[Tooltip("Event to send when needs cooldown.")]
		public FsmEvent cooldownEvent;
		[Tooltip("Event to send when needs healing.")]
		public FsmEvent healingEvent;
		[Tooltip("Event to send when needs melee attack.")]
		public FsmEvent meleeAttackEvent;
		[Tooltip("Event to send when needs mighty attack.")]
		public FsmEvent mightyAttackEvent;
		[Tooltip("Event to send when needs power attack.")]
		public FsmEvent powerAttackEvent;
		[Tooltip("Event to send when needs ranged attack.")]
		public FsmEvent rangedAttackEvent;
		
		HealingSpell healingSpell;
		MeleeAttack meleeAttack;
		MightyAttack mightyAttack;
		PowerAttack powerAttack;
		RangedAttack rangedAttack;
		protected IdleAction idleAction;
		
		public override void Reset()
		{
			gameObject = null;
			
			noTargetsEvent = null;
			cooldownEvent = null;
			healingEvent = null;
			meleeAttackEvent = null;
			mightyAttackEvent = null;
			powerAttackEvent = null;
			rangedAttackEvent = null;
		}

		/// <summary>
		/// This enables fixed-update callbacks for the FSM so that OnFixedUpdate runs.
		/// </summary>
		public override void Awake()
		{
			Fsm.HandleFixedUpdate = true;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			healingSpell = go.GetComponent<HealingSpell>();
			meleeAttack = go.GetComponent<MeleeAttack>();
			mightyAttack = go.GetComponent<MightyAttack>();
			powerAttack = go.GetComponent<PowerAttack>();
			rangedAttack = go.GetComponent<RangedAttack>();
			idleAction = go.GetComponent<IdleAction>();
			
			// In any other game mode, the first check waits for the next fixed update.
			if(Manager.UserProfileManager == null 
				|| Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE
				|| Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP)
			{
				DoCheckTarget();
			}
		}
		
		public override void OnFixedUpdate()
		{			
			DoCheckTarget();
		}
		
		void DoCheckTarget()
		{
			// The flag starts true, meaning nothing blocks advancing. Any branch that sees a
			// target it cannot act on yet clears it, which selects cooldownEvent at the end.
			bool bOutputCooldown = true;
			
			// A healer holds the character in cooldown instead of advancing in two cases: when
			// IsBeingWatched is true, or when a target needs healing but the spell cannot be cast
			// yet.
			if(healingSpell != null)
			{
				if(healingSpell.HasTarget)
				{
					if(healingSpell.NeedToUse)
					{
						if(healingSpell.CanAttack)
						{
							Fsm.Event(healingEvent);
							Finish();
							
							return;
						}
						else
						{
							bOutputCooldown = false;
						}
					}
					else if(healingSpell.IsBeingWatched)
					{
						bOutputCooldown = false;
					}
				}
				else if(healingSpell.IsBeingWatched)
				{
					bOutputCooldown = false;
				}
			}
			
			// Mighty attack skips CanAttack and fires on NeedToUse alone, but never while
			// CheckAirUnit is true. Any other mighty target forces cooldown.
			if(mightyAttack != null && mightyAttack.HasTarget)
			{
				//Try not to using mighty attack on air unit.
				if(mightyAttack.CheckAirUnit == false && mightyAttack.NeedToUse)
				{
						Fsm.Event(mightyAttackEvent);
						Finish();
					
						return;
				}
				else
				{
					bOutputCooldown = false;
				}
			}
			
			// A power target that is not needed yet leaves the flag unchanged.
			if(powerAttack != null && powerAttack.HasTarget)
			{
				if(powerAttack.NeedToUse)
				{
						Fsm.Event(powerAttackEvent);
						Finish();
					
						return;
				}
			}
			
			// Ranged is checked only when melee has no target.
			if(meleeAttack != null && meleeAttack.HasTarget)
			{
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
					bOutputCooldown = false;
				}
			}
			
			// An idle action with a target also forces cooldown instead of advancing.
			if(idleAction != null && idleAction.HasTarget)
				bOutputCooldown = false;
			
			if(bOutputCooldown == true)
			{
				// Can go forward.
				if(noTargetsEvent != null)
				{
					Fsm.Event(noTargetsEvent);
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
