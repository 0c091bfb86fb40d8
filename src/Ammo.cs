/*
 * Base class for projectile-like components. Awake caches the Rigidbody and Transform and puts the
 * body to sleep, then Start calls the subclass's Fire. While the shot flies, trigger contacts with
 * units spawn hit effects, apply buffs and deal damage, and the subclass's Explode ends the shot.
 * Values that Fire reads, such as FlyingDirection and distance, need to be set before Start runs.
 * IsFlying gates hit handling, and the subclasses here set it true in Fire and false in Explode.
 * With costDamage, AttackPower acts as a pool that each hit drains by the HP it actually removed.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Ammo : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Read by RefreshFlyingDirection to choose the sign of distance.x.
    /// </summary>
    public Character.Direction FlyingDirection { get; set; }

    // Damage the target deals.
    public float AttackPower { get; set; }

    // Critical rate ( 0.0 ~ 1.0 ).
    public float CriticalRate { get; set; }

    // Knockback distance.
    public float KnockbackDistance { get; set; }

    public List<BuffData> BuffDataList { get; set; }

    public Dictionary<string, string> SpecialKeyConfig
    {
        get
        {
            return specialKeyConfig;
        }
        set
        {
            specialKeyConfig = value;
        }
    }

    /// <summary>
    /// Only subclasses can set this; OnTriggerEnter ignores every contact while it is false.
    /// </summary>
    public bool IsFlying { get; protected set; }

    /// <summary>
    /// Bomb compares its y position against this to decide when to explode.
    /// </summary>
    public float FloorHeight { get; set; }

    #endregion

    #region Fields
    /// <summary>
    /// When true, AttackPower shrinks by the HP that each hit removes.
    /// </summary>
    public bool costDamage;
    public GameObject[] hitEffects;
    public AudioClip[] sfxClips;

    protected Rigidbody ammoRigidbody;
    protected Transform ammoTransform;

    /// <summary>
    /// When true, the first unit hit explodes the shot. When false, only a costDamage shot whose
    /// power is used up explodes on a hit.
    /// </summary>
    public bool singleTarget = true;
    /// <summary>
    /// Travel offset from the spawn position. RefreshFlyingDirection only changes the sign of x.
    /// </summary>
    public Vector2 distance = new Vector2(5.0f, 0.0f);

    private Dictionary<string, string> specialKeyConfig;
    #endregion

    #region Monobehaviour Event

    protected virtual void Awake()
    {
        // Caching.
        ammoRigidbody = rigidbody;
        ammoTransform = transform;

        // Keeps the body from simulating until a subclass's Fire wakes it or tweens it.
        ammoRigidbody.Sleep();
    }

    protected virtual void Start()
    {
        Fire();
    }

    /// <summary>
    /// Left yields a positive x and Right a negative x, while None leaves distance unchanged.
    /// Example: distance (5, 0) with Right becomes (-5, 0).
    /// </summary>
    protected virtual void RefreshFlyingDirection()
    {
        if (FlyingDirection == Character.Direction.Left) {
            distance = new Vector2 (Mathf.Abs (distance.x), distance.y);
        } else if (FlyingDirection == Character.Direction.Right) {
            distance = new Vector2 (-Mathf.Abs (distance.x), distance.y);
        }
    }

    /// <summary>
    /// Re-runs the hit logic on every physics step while the colliders overlap, so a shot that
    /// stays flying hits the same unit again.
    /// </summary>
    protected virtual void OnTriggerStay(Collider other)
    {
        OnTriggerEnter (other);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // A contact counts only while flying, and only for a collider on a Rigidbody that carries
        // a Unit.
        if (IsFlying && other.attachedRigidbody != null) {
            var tempUnit = other.attachedRigidbody.GetComponent<Unit> ();

            if (tempUnit != null) {
                if (hitEffects != null && hitEffects.Length > 0) {
                    var hitEffect    = hitEffects[Random.Range (0, hitEffects.Length)];
                    var boxCollider  = tempUnit.BodyCollider;
                    // The random offset stays within a quarter of the body collider's size on each
                    // side of its center. Example: size (40, 80) gives offsets in [-10, 10] and
                    // [-20, 20].
                    var offset       = new Vector2 (boxCollider.size.x / 4f, boxCollider.size.y / 4f);
                    var randomOffset = new Vector2 (Random.Range (-offset.x, offset.x), Random.Range (-offset.y, offset.y));

                    var tempParent       = tempUnit.transform.parent;
                    var tempLocalPos     = (Vector2)boxCollider.transform.localPosition;
                    var tempColliderPos  = (Vector2)boxCollider.center;
                    // The collider's local position plus its center, passed through the unit's
                    // parent transform, gives the body's center in world space.
                    tempColliderPos      = new Vector2(tempLocalPos.x + tempColliderPos.x, tempLocalPos.y + tempColliderPos.y);
                    var tempHitPoint     = (Vector2) tempParent.TransformPoint(tempColliderPos);

                    var position = new Vector3 (tempHitPoint.x + randomOffset.x, 
                                                tempHitPoint.y + randomOffset.y,
                                                -100f);

                    Instantiate (hitEffect, position, Quaternion.identity);
                }

                // Bosses never receive buffs from this hit path.
                if (BuffDataList != null && tempUnit.UnitType != UnitType.Boss) {
                    foreach (var buffData in BuffDataList) {
                        BuffManager.AddBuff (buffData, tempUnit);
                    }
                }

                // Both start as the HP before the hit; damageDealt is only recomputed in the
                // costDamage branch.
                var originalHP = tempUnit.Hp;
                var damageDealt = tempUnit.Hp;

                tempUnit.DealDamage (AttackPower, CriticalRate, KnockbackDistance);

                if (costDamage) {
                    // HP below zero is clamped, so overkill doesn't drain the pool. Example: HP 30
                    // dropping to -10 counts 30, so AttackPower 50 becomes 20.
                    damageDealt = (originalHP - Mathf.Max (tempUnit.Hp, 0f));
                    AttackPower = AttackPower - damageDealt;

                    // Single-target shots explode below, so this branch only ends multi-target
                    // shots whose power is spent.
                    if (AttackPower <= 0 && !singleTarget) {
                        Explode ();
                    }
                }
                if (singleTarget) {
                    Explode ();
                }
            }
        }
    }

    protected virtual void SelfDestroy()
    {
        Destroy(gameObject);
    }
    #endregion

    #region Public Method
    public virtual void PlayAmmoSfx(int index)
    {
        // An index past the end of sfxClips plays nothing.
        if (sfxClips.Length > index) {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
    #endregion

    #region Protected Method
    protected abstract void Fire();
    protected abstract void Explode();
    #endregion
}
