/*
 * Character extends Unit with a facing direction, an attack cooldown, item dictionaries and death
 * and knockback handling. `SendDeathEvent` takes one of two paths: for a PVE main unit that may
 * still revive, it only notifies `beforeDeadEvent` listeners. Otherwise it sends the state
 * machine's death event once; `ProcessRevive(false)` blocks the revive path and kills the unit.
 * `DoRepulse` records a knockback distance and knocks the unit down. A lethal hit flings a
 * non-boss unit away with iTween, which calls `SendDeathEvent` when the move finishes. `Knockback`
 * runs `DoKnockback`, which slides the parent along x and then clears the stored distance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Character : Unit
{
	#region Types
	public enum Direction
	{
		None,
		Left,
		Right,
	}
	#endregion

	#region Fields and Properties
	
	/// <summary>
	/// Set from `attackInterval` in `Awake` and counted down by `CoolDownAttack`; `CanAttack` reads
	/// it.
	/// </summary>
	private float attackCooldown;
	
	private float attackInterval = 1f;
	
	private float moveSpeed = 120f;
	
	[SerializeField]
	private Direction moveDirection = Direction.None;
	
	/// <summary>
	/// Read by `Action.AddEffect` to mirror spawned effects.
	/// </summary>
	private bool inverseDirection = false;
    
    private Dictionary<string, float> itemList;

    private Dictionary<string, Dictionary<string, string>> basicItemDict;

    public bool isMainUnit = false;

    /// <summary>
    /// Once `ProcessRevive(false)` sets this, `SendDeathEvent` no longer takes the listener-only
    /// revive branch.
    /// </summary>
    private bool donotRevive = false;

    public bool skipKnockBack;

	public float AttackCooldown
	{
		get { return attackCooldown; }
		set { attackCooldown = value; }
	}
	
	public float AttackInterval
	{
		get { return attackInterval; }
		set { attackInterval = value; }
	}
	
	public float MoveSpeed
	{
		get { return moveSpeed; }
		set { moveSpeed = value; }
	}
	
	public Direction MoveDirection
	{
		get { return moveDirection; }
		set { moveDirection = value; }
	}
	
	public bool InverseDirection
	{
		get { return inverseDirection; }
		set { inverseDirection = value; }
	}

    public Dictionary<string, float> ItemList
    {
        get { return itemList; }
        set { itemList = value; }
    }

    public Dictionary<string, Dictionary<string, string>> BasicItemDict
    {
        get { return basicItemDict; }
        set { basicItemDict = value; }
    }


	#endregion

	#region Events
	public event UnitEventHandler beforeDeadEvent;
	
	protected override void Awake()
	{
		base.Awake();
		ResetAttackCooldown();
	}
	#endregion

	#region Methods
	
	public void ResetAttackCooldown()
	{
		attackCooldown = attackInterval;
	}
	
	public void CoolDownAttack(float time)
	{
		attackCooldown -= time;
	}
	
	public bool CanAttack
	{
		get { return (attackCooldown <= 0); }
	}
	
	public override void SendDeathEvent()
    {
        // In this branch no death event is sent to the state machine; only the listeners are
        // notified.
        if (!this.donotRevive && isMainUnit && Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE
            && beforeDeadEvent != null)
        {
            beforeDeadEvent(this);
        }
        else if (fsm != null && fsm.ActiveStateName != "Death")
        {
            if (beforeDeadEvent != null)
            {
                beforeDeadEvent(this);
            }
            fsm.SendEvent(DEATH_EVENT_NAME);
        }
	}
	
	/// <summary>
	/// `None` is returned unchanged.
	/// </summary>
	public Direction FlipDirection(Direction direction)
	{
		switch (direction)
		{
		case Direction.Left:
			return Direction.Right;
		case Direction.Right:
			return Direction.Left;
		default:
			return direction;
		}
	}

    public void ProcessRevive(bool isRevived)
    {
        // `true` changes nothing here.
        if(!isRevived) 
        {
            donotRevive = true;
            if (fsm != null)
            {
                Debug.Log(this.SummonName + " SendEvent:DEATH_EVENT_NAME");
                fsm.SendEvent(DEATH_EVENT_NAME);
            }
        }
    }

    /// <summary>
    /// Repusle the specified knockbackDistance and damage.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="knockbackDistance">Knockback distance.</param>
    public virtual void DoRepulse(float damage, float knockbackDistance)
    {
        if (fsm != null)
		{
            // Heroes ignore repulse entirely: no knockdown, no bleeding and no fling.
            if (this.unitType == UnitType.Hero)
                return;

            // Keeps the largest pending distance, with a floor of 150: a hit of 100 with 0 pending
            // stores 150, and a hit of 300 with 200 pending stores 300.
            if (knockbackDistance > 150f)
            {
                maxKnockbackDistance = Mathf.Max(knockbackDistance, maxKnockbackDistance);
            }
            else
            {
                maxKnockbackDistance = Mathf.Max(150f, maxKnockbackDistance);
            }
            fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
            Bleed();
            // Only compares the incoming damage with the current HP; a non-boss unit that this hit
            // would kill is flung off and dies when the move ends.
            if(Hp < damage && this.unitType != UnitType.Boss)
            {
                float dir;
                // +1 when moving left, otherwise -1.
                dir = (MoveDirection == Character.Direction.Left) ? 1 : -1; 

                // Both item dictionaries must be non-null at this point.
                basicItemDict.Clear();
                itemList.Clear();

                Vector3 pos = unitTransform.parent.localPosition;
                // An integer angle of 0 to 19 degrees, in radians and signed by `dir`. The angle
                // and `dir` signs cancel in the y term, so the fling always rises. For example, 10
                // with `dir` -1 gives x about -985 and y about +174.
                float offestAngle = Random.Range(0, 20) * dir * Mathf.PI / 180;

                // Moves the parent 1000 units over 0.6 s at constant speed, then calls
                // `SendDeathEvent` on this object.
                iTween.MoveTo(unitTransform.parent.gameObject, iTween.Hash(
                    "x", pos.x + 1000 * Mathf.Cos(offestAngle) * dir, 
                    "y", pos.y + 1000 * Mathf.Sin(offestAngle) * dir, 
                    "time", 0.6f, "easetype", iTween.EaseType.linear , "oncompletetarget", this.gameObject, 
                    "oncomplete", "SendDeathEvent"
                ));
            }
        }
    }

	/// <summary>
	/// Make this Unit get into Hell.
	/// </summary>
	public override void GoToHell()
	{
		base.GoToHell();
		// Guarantees a knockback of at least 150 after the base handling.
		maxKnockbackDistance = Mathf.Max(150f, maxKnockbackDistance);
		Knockback();
	}
	#region Unit Bonding
    // Handle Bonding
    public override void HandleBondUnitDead(object sender)
    {
      // A bonded unit's death sends this unit down the same death path.
      SendDeathEvent();
    }
    #endregion

    public void Knockback()
	{
		// Heroes and units with `skipKnockBack` never move; owners other than Player and Enemy are
		// not moved either.
		if (unitType == UnitType.Hero || skipKnockBack)
			return;
		switch (unitOwner)
		{
		case UnitOwner.Player:
			// Stops any knockback still running, along with every other coroutine on this
			// component, before starting a new one.
			StopAllCoroutines();
			StartCoroutine(DoKnockback(maxKnockbackDistance));
			break;
		case UnitOwner.Enemy:
			StopAllCoroutines();
			// Enemy units are pushed toward negative x and player units toward positive x.
			StartCoroutine(DoKnockback(-maxKnockbackDistance));
			break;
		}
	}
	
	/// <summary>
	/// Sometime knockback distance might be overrided by unknown source during the process,
	/// so caching distance here to make sure knockback distance unchanged.
	/// </summary>
	/// <returns>The knockback.</returns>
	/// <param name="distance">Distance.</param>
	protected virtual IEnumerator DoKnockback(float distance)
	{
		float duration = 0.5f;
		float time = duration;
		while (time > 0)
		{
			yield return new WaitForFixedUpdate();
			time -= Time.deltaTime;
			// Each step moves `distance * dt / duration`, so the whole slide covers about
			// `distance` over 0.5 s: 300 with a step of 0.02 moves 12.
			unitTransform.parent.position += new Vector3(distance * Time.deltaTime / duration, 0, 0);
			if (unitOwner == UnitOwner.Player)
			{
				// Clamped to the map after every step, with different bounds arguments for each
				// side.
				unitTransform.parent.position = EnvManager.BoundVectorInMap(unitTransform.parent.position, -1, 0);
			}
			else
			{
				unitTransform.parent.position = EnvManager.BoundVectorInMap(unitTransform.parent.position, 0, -1);
			}
		}
		// Cleared so the next repulse starts from its own distance.
		maxKnockbackDistance = 0;
	}

    private void ShakeCamera(float duration)
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 40,
            "time", duration,
            "easetype", iTween.EaseType.spring
        ));
    }
	#endregion
}
