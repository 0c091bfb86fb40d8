/*
 * Boss variant of the strong attack. `NeedToUse` depends only on the cooldown having run out.
 * `DoFloorDamage` hits every sighted target for a share of that target's own maximum HP and buffs
 * non-hero targets. It then spawns one hit effect at a point blended from all targets. The
 * remaining methods forward to the shared effect, sound and shot helpers.
 */
using UnityEngine;

public class BossAction : StrongAttack
{

    /// <summary>
    /// Gets a value indicating whether this <see cref="BossAction"/> need to use.
    /// </summary>
    /// <value><c>true</c> if need to use; otherwise, <c>false</c>.</value>
    public override bool NeedToUse
    {
        get
        {
            if (cooldown > 0)
            {
                return false;
            }
            return true;
        }
    }

    [SerializeField]
    private bool chaseHeroFloor;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="BossAction"/> chase hero floor.
    /// </summary>
    /// <value><c>true</c> if chase hero floor; otherwise, <c>false</c>.</value>
    public bool ChaseHeroFloor
    {
        get { return chaseHeroFloor; }
        set { chaseHeroFloor = value; }
    }

    /// <summary>
    /// The cooldown restarts and the combo advances even when no target is in sight.
    /// </summary>
    protected void DoFloorDamage()
    {
        ResetCooldown();
        if (targets.Count > 0)
        {
            // The running 0.5 `Lerp` weights later targets more: positions A, B and C blend to A/4
            // + B/4 + C/2.
            Vector3? bestPosition = null;
            foreach (var target in targets)
            {
                if (hitEffects.Length > currentCombo)
                {
                    // Assumption: Effect's localPosition is 0
                    BoxCollider bodyCollider = target.BodyCollider;
                    Vector2 randomRegion = new Vector2(bodyCollider.size.x / 4, bodyCollider.size.y / 4);
                    // Random to prevent overlay
                    Vector2 offset = new Vector2(Random.Range(-randomRegion.x, randomRegion.x), Random.Range(-randomRegion.y, randomRegion.y));
                    Transform parentTransform = target.transform.parent;
                    Vector2 trans = bodyCollider.transform.localPosition;
                    Vector2 center = bodyCollider.center;
                    center = new Vector2(trans.x + center.x, trans.y + center.y);
                    center = parentTransform.TransformPoint(center);
                    // Depth is fixed at -100 rather than taken from the unit's lane.
                    Vector3 position = new Vector3(center.x + offset.x, center.y + offset.y, -100f);
                    if (bestPosition.HasValue)
                    {
                        bestPosition = Vector3.Lerp(bestPosition.Value, position, 0.5f);
                    }
                    else
                    {
                        bestPosition = position;
                    }
                }

                // Add buffs
                if (BuffDataList != null && target.UnitType != UnitType.Hero)
                {
                    foreach (BuffData data in BuffDataList)
                    {
                        BuffManager.AddBuff(data, target);
                    }
                }

                // Damage is a percentage of the target's maximum HP: `power` 5 against MaxHp 2000
                // deals 100.
                target.DealDamage(target.MaxHp * power / 100f, criticalRate, knockbackDistance);
            }
            // This is the same condition that filled `bestPosition` in the loop, and the list is
            // non-empty here, so the value is set.
            if (hitEffects.Length > currentCombo)
            {
                Instantiate(hitEffects[currentCombo], bestPosition.Value, Quaternion.identity);
            }
        }
        AccumulateCombo();
    }

    private void ShakeCamera(float duration)
    {
        // Shakes the main camera vertically by 40 units for `duration`, using spring easing.
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 40,
            "time", duration,
            "easetype", iTween.EaseType.spring
        ));
    }

    protected void FireShot()
    {
        FireStrongShot();
    }

    protected void TriggerPowerEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }

    protected void PlayPowerSfx(int index)
    {
        PlaySfx(index);
    }
}
