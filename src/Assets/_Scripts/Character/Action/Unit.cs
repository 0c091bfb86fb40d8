/*
 * Holds a unit's health, defense and critical resistance, and turns damage and healing into hp
 * changes, FSM events and C# events. DealDamage rolls a critical, subtracts defense and clamps hp
 * at zero. It then either dies, sending DEATH and raising unitDeadEvent, or tints the skeleton and
 * sends KNOCKDOWN on knockback. GoToHell zeroes hp, raises unitDestroyEvent once and destroys the
 * unit after a delay.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
	#region Types
	public delegate void DealDamageDelegate();
	#endregion

	#region Constants
	public const string DEATH_EVENT_NAME = "DEATH";
	public const string KNOCKDOWN_EVENT_NAME = "KNOCKDOWN";
	protected const float CRITICAL_MULTIPLIER = 2f;
	protected const float HELL_DURATION = 1f;
	#endregion

	#region Fields and Properties
	[SerializeField]
	protected float maxHp = 100f;
	protected float hp;
	[SerializeField]
	protected float defense;
	[SerializeField]
	protected float resistCritical;
	[SerializeField]
	protected UnitType unitType = UnitType.SummonUnit;
	[SerializeField]
	protected UnitOwner unitOwner = UnitOwner.Player;
	[SerializeField]
	protected Lanes lane;
	/// <summary>
	/// The largest knockback since the last ResetUnit; DealDamage only ever raises it.
	/// </summary>
	protected float maxKnockbackDistance;
	protected Transform unitTransform;
	protected BoxCollider bodyCollider;
	protected PlayMakerFSM fsm;
	protected SkeletonAnimation charAnimation;
	private bool isVisible = true;
	/// <summary>
	/// Set by GoToHell, so repeat calls do nothing until ResetUnit.
	/// </summary>
	private bool inHell;

	public int depth;
	public DealDamageDelegate dealDamageDelegate;

	public float Hp
	{
		get { return hp; }
		set { hp = value; }
	}

	public float MaxHp
	{
		get { return maxHp; }
		set { maxHp = value; }
	}

	public float Defense
	{
		get { return defense; }
		set { defense = value; }
	}

	public float ResistCritical
	{
		get { return resistCritical; }
		set { resistCritical = value; }
	}

	public bool IsDead
	{
		get { return hp <= 0; }
	}

	public bool IsVisible
	{
		get { return isVisible; }
		set
		{
			isVisible = value;
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				r.enabled = value;
			}
		}
	}

	public UnitType UnitType
	{
		get { return unitType; }
		set { unitType = value; }
	}

	public UnitOwner UnitOwner
	{
		get { return unitOwner; }
		set { unitOwner = value; }
	}

	public Lanes Lane
	{
		get { return lane; }
		set { lane = value; }
	}

	public string SummonKey { get; set; }
	public string SummonName { get; set; }
	public int SummonLevel { get; set; }
	public GamePlayMode GameMode { get; set; }
	public string LastAnimationName { get; set; }
	public bool SyncPosition { get; set; }

	public Transform UnitTransform
	{
		get { return unitTransform; }
	}

	public BoxCollider BodyCollider
	{
		get { return bodyCollider; }
	}

	public PlayMakerFSM Fsm
	{
		get { return fsm; }
	}

	public SkeletonAnimation CharAnimation
	{
		get { return charAnimation; }
	}
	#endregion

	#region Events
	public event UnitEventHandler unitDeadEvent;
	public event UnitEventHandler unitDestroyEvent;

	protected virtual void Awake()
	{
		unitTransform = transform;
		fsm = GetComponent<PlayMakerFSM>();
		charAnimation = GetComponent<SkeletonAnimation>();
		Transform body = transform.Find("Colliders/Body");
		if (body != null)
		{
			bodyCollider = body.GetComponent<BoxCollider>();
		}
		// hp starts at the serialized maxHp; changing MaxHp later does not refill hp.
		hp = maxHp;
	}
	#endregion

	#region Methods
	public void ResetUnit()
	{
		hp = maxHp;
		inHell = false;
		maxKnockbackDistance = 0;
		IsVisible = true;
	}

	public void DealDamage(float damage)
	{
		DealDamage(damage, 0f, 0f);
	}

	/// <summary>
	/// Critical rate (0.0 ~ 1.0) is lowered by ResistCritical; defense is taken from the damage.
	/// </summary>
	public virtual void DealDamage(float damage, float criticalRate, float knockbackDistance)
	{
		// Dead units ignore further hits, so Die is not repeated by damage.
		if (IsDead)
		{
			return;
		}
		// Example: criticalRate 0.3 and resistCritical 0.1 give a 20% chance of doubling; a resist
		// at or above the rate rules crits out.
		if (Random.value < criticalRate - resistCritical)
		{
			damage *= CRITICAL_MULTIPLIER;
		}
		// Example: 50 damage, doubled to 100 by a crit, minus defense 30 leaves 70; damage below
		// defense does nothing.
		damage = Mathf.Max(damage - defense, 0f);
		hp = Mathf.Max(hp - damage, 0f);
		// The delegate runs on every hit, including the killing one and hits reduced to zero.
		if (dealDamageDelegate != null)
		{
			dealDamageDelegate();
		}
		if (IsDead)
		{
			Die();
			return;
		}
		// Bleed is skipped when defense absorbed the whole hit.
		if (damage > 0)
		{
			Bleed();
		}
		// Heroes are never knocked back; the FSM only gets KNOCKDOWN, while the distance is kept
		// in maxKnockbackDistance.
		if (knockbackDistance > 0 && unitType != UnitType.Hero)
		{
			maxKnockbackDistance = Mathf.Max(knockbackDistance, maxKnockbackDistance);
			if (fsm != null)
			{
				fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
			}
		}
	}

	public void HealDamage(float power)
	{
		HealDamage(power, 0f);
	}

	public void HealDamage(float power, float criticalRate)
	{
		if (IsDead)
		{
			return;
		}
		// Healing crits ignore resistCritical, and hp is capped at maxHp.
		if (Random.value < criticalRate)
		{
			power *= CRITICAL_MULTIPLIER;
		}
		hp = Mathf.Min(hp + power, maxHp);
	}

	private void Die()
	{
		SendDeathEvent();
		if (unitDeadEvent != null)
		{
			unitDeadEvent(this);
		}
	}

	public virtual void SendDeathEvent()
	{
		if (fsm != null)
		{
			fsm.SendEvent(DEATH_EVENT_NAME);
		}
	}

	/// <summary>
	/// Forces death through the same Die path as a lethal hit, unless the unit is already dead.
	/// </summary>
	public virtual void HandleBondUnitDead(object sender)
	{
		if (!IsDead)
		{
			hp = 0;
			Die();
		}
	}

	/// <summary>
	/// Leaves the field: raises unitDestroyEvent once and removes the unit after the duration.
	/// </summary>
	public virtual void GoToHell()
	{
		GoToHell(HELL_DURATION);
	}

	public void GoToHell(float duration)
	{
		if (inHell)
		{
			return;
		}
		inHell = true;
		hp = 0;
		if (unitDestroyEvent != null)
		{
			unitDestroyEvent(this);
		}
		// When there is a parent, the whole parent object is destroyed, not just this one.
		Destroy(unitTransform.parent != null ? unitTransform.parent.gameObject : gameObject, duration);
	}

	public void Bleed()
	{
		if (charAnimation != null && charAnimation.skeleton != null)
		{
			// Halving green and blue tints the skeleton red; StopBleed restores them after 0.1 s.
			charAnimation.skeleton.G = 0.5f;
			charAnimation.skeleton.B = 0.5f;
			Invoke("StopBleed", 0.1f);
		}
	}

	private void StopBleed()
	{
		charAnimation.skeleton.G = 1f;
		charAnimation.skeleton.B = 1f;
	}

	/// <summary>
	/// Switches the FSM and every Action component on this object, not on its children.
	/// </summary>
	public void TriggerFreezeUnit(bool freeze)
	{
		if (fsm != null)
		{
			fsm.enabled = !freeze;
		}
		foreach (Action action in GetComponents<Action>())
		{
			action.enabled = !freeze;
		}
	}
	#endregion
}
