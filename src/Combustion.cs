/*
 * Ammo driven by a Spine skeleton animation. It tracks the units inside its trigger, can move
 * across distance over the animation's duration, and destroys itself once the animation state
 * completes. DoCombustionDamage splits AttackPower evenly among the tracked units and applies hit
 * effects and buffs the same way the base class does. DoKnockback pushes back every non-boss enemy
 * in the UnitCounter's spawn list. The trigger callbacks here only maintain the target list, so
 * damage comes only from DoCombustionDamage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Combustion : Ammo
{
    #region Fields
    const string DO_DAMAGE = "DoDamage";

    /// <summary>
    /// Units currently inside the trigger. Each unit is added once and removed on exit.
    /// </summary>
    private List<Unit> targets;
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    private UnitManager unitManager;
    #endregion

    #region Monobehaviour Event
    protected override void Awake()
    {
        base.Awake();

        targets = new List<Unit>();
        // Falls back to a component on the same object when none is assigned in the inspector.
        if (skeletonAnimation == null) {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }

        // Needs a GameObject named GameCore when the ammo wakes.
        unitManager = GameObject.Find ("GameCore").GetComponent<UnitManager>();
    }
    #endregion

    #region Protected Method
    protected override void Fire()
    {
        IsFlying = true;

        // A zero distance.x keeps the combustion in place.
        if (distance.x != 0) {
            RefreshFlyingDirection ();

            // Both components must be nonzero for it to move, so a purely horizontal distance such
            // as (5, 0) produces no movement.
            if (distance.x != 0 && distance.y != 0) {
                // Using the animation's duration makes the travel end when the animation does.
                iTween.MoveTo(gameObject, iTween.Hash("x", ammoTransform.position.x + distance.x,
                                                      "y", ammoTransform.position.y + distance.y,
                                                      "time", skeletonAnimation.state.Animation.Duration,
                                                      "easetype", iTween.EaseType.linear));
            }
        }
    }

    void Update()
    {
        // Polled every frame; Explode stops the tweens and destroys the object once the animation
        // completes.
        if (skeletonAnimation.state.IsComplete()) {
            Explode();
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        iTween.Stop(gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Replaces the base hit logic, so staying inside the trigger only re-adds the unit, and the
    /// Contains check filters out the duplicate.
    /// </summary>
    protected override void OnTriggerStay(Collider other)    
    {
        OnTriggerEnter (other);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        var tempUnit = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Unit> () : null;

        if (tempUnit != null && !targets.Contains (tempUnit)) {
            targets.Add (tempUnit);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        var tempUnit = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Unit> () : null;

        if (tempUnit != null) {
            targets.Remove (tempUnit);
        }
    }

    private void DoCombustionDamage()
    {
        if (targets.Count > 0) {
            // Example: power 90 with 3 tracked units deals 30 to each, so more targets means less
            // damage per unit.
            var damagePower = AttackPower / targets.Count;

            foreach (var target in targets)
            {
                if (hitEffects != null && hitEffects.Length > 0) {
                    var hitEffect    = hitEffects[Random.Range (0, hitEffects.Length)];
                    var boxCollider  = target.BodyCollider;
                    var offset       = new Vector2 (boxCollider.size.x / 4f, boxCollider.size.y / 4f);
                    var randomOffset = new Vector2 (Random.Range (-offset.x, offset.x), Random.Range (-offset.y, offset.y));

                    var tempParent       = target.transform.parent;
                    var tempLocalPos     = (Vector2)boxCollider.transform.localPosition;
                    var tempColliderPos = (Vector2)boxCollider.center;
                    tempColliderPos      = new Vector2(tempLocalPos.x + tempColliderPos.x, tempLocalPos.y + tempColliderPos.y);
                    var tempHitPoint     = (Vector2) tempParent.TransformPoint(tempColliderPos);

                    var position = new Vector3 (tempHitPoint.x + randomOffset.x, 
                                                tempHitPoint.y + randomOffset.y,
                                                -100f);

                    Instantiate (hitEffect, position, Quaternion.identity);
                }

                // Bosses never receive buffs from this path.
                if (BuffDataList != null && target.UnitType != UnitType.Boss) {
                    foreach (var buffData in BuffDataList) {
                        BuffManager.AddBuff (buffData, target);
                    }
                }


                target.DealDamage (damagePower, CriticalRate, KnockbackDistance);
            }
        }
    }

    private void ShakeCamera()
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 40, 
                                                                 "time", 0.6f,
                                                                 "easetype", iTween.EaseType.spring));
    }

    private void DoKnockback()
    {
        if (unitManager != null) {
            foreach (var tempUnit in unitManager.UnitCounter.EnemySpawnList)
            {
                // Bosses are excluded from the knockback.
                if (tempUnit.Value.UnitType != UnitType.Boss) {
                    tempUnit.Value.DoRepulse (0f, 450.0f);
                }
            }
        }
    }

    public override void PlayAmmoSfx(int index)
    {
        // An index past the end of sfxClips plays nothing.
        if (sfxClips.Length > index) {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
    #endregion
}
