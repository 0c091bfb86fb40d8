using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each cast heals one wounded unit in sight. Separately, it tracks opposing units touching the
/// body collider.
/// </summary>
public class HealingSpell : Action
{
	#region Fields and Properties

	private List<Unit> enemies;
	private PhysicsEventDispatcher body;

	/// <summary>
	/// Gets a value indicating whether this <see cref="HealingSpell"/> need to use.
	/// All the targets are healthy or dead. No need to cast healing spell.
	/// </summary>
	/// <value><c>true</c> if need to use; otherwise, <c>false</c>.</value>
	public bool NeedToUse
	{
		get
		{
			foreach (var target in targets)
			{
				if (target.Hp > 0 && target.Hp < target.MaxHp)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="HealingSpell"/> is being watched.
	/// Enemy exists means being watched by enemy. No need to heal.
	/// </summary>
	/// <value><c>true</c> if is being watched; otherwise, <c>false</c>.</value>
	public bool IsBeingWatched
	{
		get { return enemies.Count > 0; }
	}

	#endregion
	
	#region Events
	protected override void Awake()
	{
		base.Awake();
		enemies = new List<Unit>();
		// The body dispatcher is optional. Without it, enemies stays empty and IsBeingWatched is
		// always false.
		Transform bodyTransform = transform.Find("Colliders/Body");
		if (bodyTransform != null)
		{
			this.body = bodyTransform.GetComponent<PhysicsEventDispatcher>();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (body != null)
		{
			this.body.TriggerEnterHandler += HandleTriggerEnter;
			this.body.TriggerExitHandler += HandleTriggerExit;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (body != null)
		{
			this.body.TriggerEnterHandler -= HandleTriggerEnter;
			this.body.TriggerExitHandler -= HandleTriggerExit;
		}
	}

	private void HandleTriggerEnter(Collider other)
	{
		Transform body = other.transform.parent;
		if (body != null)
		{
			// The Unit is expected on the collider's grandparent.
			body = body.parent;
			if (body != null)
			{
				Unit unit = body.GetComponent<Unit>();
				Unit me = this.GetComponent<Unit>();
				
				// This object must carry a Unit. Only units with a different owner are counted.
				if (unit !=null && unit != me && !enemies.Contains(unit) && unit.UnitOwner != me.UnitOwner)
				{
					enemies.Add(unit);
				}
			}
		}
	}

	private void HandleTriggerExit(Collider other)
	{
		Transform body = other.transform.parent;
		if (body != null)
		{
			body = body.parent;
			if (body != null)
			{
				Unit unit = body.GetComponent<Unit>();
								
				if (unit != null)
				{
					enemies.Remove(unit);
				}
			}
		}
	}

	#endregion

	#region Methods

	void Heal()
	{
		ResetCooldown();
		foreach (var target in targets)
		{
			if (target.Hp > 0 && target.Hp < target.MaxHp)
			{
				// power is a flat heal amount.
				target.HealDamage(power, criticalRate);
				if (hitEffects.Length > currentCombo)
				{
					Instantiate(hitEffects[currentCombo], CalculateEffectPosition(target), Quaternion.identity);
				}
				// Only the first wounded, living target in list order is healed. The combo is not
				// advanced here.
				break;
			}
		}
	}
	
	private void TriggerHealingEffect(int index)
	{
		AddEffect(OwnerCharacter, index);
	}
	
	public void PlayHealSfx(int index)
	{
		PlaySfx(index);
	}

	#endregion
}
