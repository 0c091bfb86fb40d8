/*
 * Base component for one character action: a `sight` trigger reports colliders entering and
 * leaving, and their Units are kept in `targets`, which subclasses read when they deal damage or
 * heal. `ResetCooldown` loads `cooldown` from `interval` and `CoolDown` subtracts elapsed time;
 * `CanAttack` turns true once it reaches zero or below. `currentCombo` cycles through
 * `numberOfCombo` steps and selects which `hitEffects` entry is spawned. `Awake` creates
 * `targets`, so it must run before any sight event or target query.
 */
using UnityEngine;
using System.Collections.Generic;

public class Action : MonoBehaviour
{
    #region Fields and Properties
    /// <summary>
    /// Trigger source whose enter and exit events fill `targets`; when it is left unassigned no
    /// handlers are attached and `targets` stays empty.
    /// </summary>
    [SerializeField]
    protected PhysicsEventDispatcher sight;
    /// <summary>
    /// Filled lazily by the `OwnerCharacter` getter from the Character on the same GameObject,
    /// unless a caller sets it first.
    /// </summary>
    protected Character ownerCharacter;
    [SerializeField]
    protected float power;
    [SerializeField]
    protected float criticalRate;
    /// <summary>
    /// Passed on to `Unit.DealDamage` by the damage methods of subclasses.
    /// </summary>
    public float knockbackDistance;

    /// <summary>
    /// Must be at least 1: `AccumulateCombo` takes the remainder by it, and an integer remainder by
    /// zero throws.
    /// </summary>
    public int numberOfCombo = 1;
    /// <summary>
    /// Index into `hitEffects`; after `AccumulateCombo` it always lies in 0..numberOfCombo-1.
    /// </summary>
    public int currentCombo;

    public float interval;

    public GameObject[] hitEffects;
    public GameObject[] effectPrefabs;
    public AudioClip[] sfxClips;

    /// <summary>
    /// Holds each sighted Unit at most once; created in `Awake`.
    /// </summary>
    protected List<Unit> targets;
    /// <summary>
    /// Starts at 0, so `CanAttack` is true before the first `ResetCooldown`.
    /// </summary>
    protected float cooldown;

    public Character OwnerCharacter
    {
        get
        {
            if (ownerCharacter == null)
            {
                ownerCharacter = GetComponent<Character>();
            }
            return ownerCharacter;
        }
        set { ownerCharacter = value; }
    }

    public float Power
    {
        get { return power; }
        set { power = value; }
    }

    public float CriticalRate
    {
        get { return criticalRate; }
        set { criticalRate = value; }
    }

    public List<BuffData> BuffDataList { get; set; }

    public bool HasTarget
    {
        get { return targets.Count > 0; }
    }

    public bool CanAttack
    {
        get { return (cooldown <= 0); }
    }
    #endregion

    #region Methods

    public void ResetCombo()
    {
        currentCombo = 0;
    }

    public void AccumulateCombo()
    {
        // Wraps back to the first step: with `numberOfCombo` 3 the sequence is 0, 1, 2, 0.
        currentCombo = (currentCombo + 1) % numberOfCombo;
    }

    public void ResetCooldown()
    {
        cooldown = interval;
    }

    public void CoolDown(float time)
    {
        // Can go below zero; `CanAttack` treats any value at or below zero as ready until
        // `ResetCooldown` loads `interval` again.
        cooldown -= time;
    }

    public void ClearTarget()
    {
        targets.Clear();
    }

    public void PlaySfx(int index)
    {
        if (sfxClips.Length > index)
        {
        }
    }

    protected Vector3 CalculateEffectPosition(Unit unit)
    {
        // Uses the randomized variant, so repeated effects on one unit do not stack on the same
        // point.
        return CalculateEffectPosition(unit, true);
    }

    protected Vector3 CalculateEffectPosition(Unit unit, bool randamOffset)
    {
        BoxCollider bodyCollider = unit.BodyCollider;
        // The jitter spans a quarter of the collider size each way: a 80 x 120 collider gives x in
        // [-20, 20] and y in [-30, 30].
        Vector2 randomRegion = new Vector2(bodyCollider.size.x / 4, bodyCollider.size.y / 4);
        // Random to prevent overlay
        Vector2 offset = randamOffset ?
			new Vector2(Random.Range(-randomRegion.x, randomRegion.x), Random.Range(-randomRegion.y, randomRegion.y)) : Vector2.zero;
        Transform parentTransform = unit.transform.parent;
        Vector2 trans = bodyCollider.transform.localPosition;
        Vector2 center = bodyCollider.center;
        // The collider object's local position plus the collider center gives the body center in
        // the unit parent's space; `TransformPoint` then turns it into world space.
        center = new Vector2(trans.x + center.x, trans.y + center.y);
        center = parentTransform.TransformPoint(center);
        // Depth is the smaller of one unit in front of the unit and its lane base plus one: lane 2
        // with z 2500 gives min(2499, 2001) = 2001.
        Vector3 position = new Vector3(center.x + offset.x, center.y + offset.y,
			Mathf.Min(unit.UnitTransform.position.z - 1, (int)unit.Lane * 1000 + 1));
        return position;
    }

    /// <summary>
    /// Adds the effect.
    /// </summary>
    /// <param name="unit">Unit.</param>
    /// <param name="index">Prefab index.</param>
    protected void AddEffect(Unit unit, int index)
    {
        // An index past the end of `effectPrefabs` spawns nothing.
        if (effectPrefabs.Length > index)
        {
            if (!OwnerCharacter.InverseDirection)
            {
                // The prefab's own position is used as an offset from this action's position, and
                // the spawn uses no rotation.
                Instantiate(effectPrefabs[index], new Vector3(transform.position.x + effectPrefabs[index].transform.position.x,
                    transform.position.y + effectPrefabs[index].transform.position.y,
                    transform.position.z + effectPrefabs[index].transform.position.z), Quaternion.identity);
            }
            else
            {
                GameObject effect = Instantiate(effectPrefabs[index], new Vector3(transform.position.x + effectPrefabs[index].transform.position.x,
                    transform.position.y + effectPrefabs[index].transform.position.y,
                    transform.position.z + effectPrefabs[index].transform.position.z), Quaternion.identity) as GameObject;
                // Negating the x scale mirrors the effect horizontally when the owner faces the
                // inverse way.
                effect.transform.localScale = Vector3.Scale(effect.transform.localScale, new Vector3(-1, 1, 1));
            }
				
        }
    }

    /// <summary>
    /// Points the ammo toward the opposing side and moves its sight onto the matching side's layer.
    /// Player owners shoot right on Ally layers; every other owner shoots left on Enemy layers.
    /// Layers not listed keep their value.
    /// </summary>
    protected void FlipAmmo(Ammo ammo)
    {
        if (OwnerCharacter.UnitOwner == UnitOwner.Player)
        {
            ammo.FlyingDirection = Character.Direction.Right;
            switch ((CustomLayer)ammo.gameObject.layer)
            {
                case CustomLayer.EnemySight:
                    ammo.gameObject.layer = (int)CustomLayer.AllySight;
                    break;
                case CustomLayer.EnemyPortalSight:
                    ammo.gameObject.layer = (int)CustomLayer.AllyPortalSight;
                    break;
                case CustomLayer.EnemyWildSight:
                    ammo.gameObject.layer = (int)CustomLayer.AllyWildSight;
                    break;
            }
        }
        else
        {
            ammo.FlyingDirection = Character.Direction.Left;
            switch ((CustomLayer)ammo.gameObject.layer)
            {
                case CustomLayer.AllySight:
                    ammo.gameObject.layer = (int)CustomLayer.EnemySight;
                    break;
                case CustomLayer.AllyPortalSight:
                    ammo.gameObject.layer = (int)CustomLayer.EnemyPortalSight;
                    break;
                case CustomLayer.AllyWildSight:
                    ammo.gameObject.layer = (int)CustomLayer.EnemyWildSight;
                    break;
            }
        }
    }
    #endregion

    #region Events
    protected virtual void Awake()
    {
        // Subclasses that override `Awake` must call this base version, or `targets` stays null.
        targets = new List<Unit>();
    }

    protected virtual void OnEnable()
    {
        // Subscribing here and unsubscribing in `OnDisable` keeps one subscription per enabled
        // period, so a disabled action stops collecting targets.
        if (sight != null)
        {
            sight.TriggerEnterHandler += HandleSightTriggerEnter;
            sight.TriggerExitHandler += HandleSightTriggerExit;
        }
    }

    protected virtual void OnDisable()
    {
        if (sight != null)
        {
            sight.TriggerEnterHandler -= HandleSightTriggerEnter;
            sight.TriggerExitHandler -= HandleSightTriggerExit;
        }
    }

    protected void HandleSightTriggerEnter(Collider other)
    {
        // The Unit is looked up on the Rigidbody the collider belongs to, not on the collider's
        // own GameObject, so the collider needs an attached Rigidbody.
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        // The `Contains` check stops duplicates when several colliders of one unit enter.
        if (target != null && !targets.Contains(target))
        {
            targets.Add(target);
        }
    }

    protected void HandleSightTriggerExit(Collider other)
    {
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        if (target != null)
        {
            // Removes the single entry, so a unit with several colliders leaves `targets` as soon
            // as any one of them exits.
            targets.Remove(target);
        }
    }
    #endregion
}
