/*
 * Carries out a strong attack step, either damaging every current target with a split share of
 * power or firing a bullet from a per-combo offset. Each path resets the cooldown first and
 * advances the combo last, and NeedToUse reports readiness as zero cooldown plus at least one
 * target. The bullet path sets z to this object's own z and does not call FlipAmmo, set a floor
 * height or set key config.
 */
using System;
using UnityEngine;

/// <summary>
/// strong Attack (no need dash)
/// </summary>
public class StrongAttack : Action
{
	/// <summary>
	/// 弾丸Prefab。
	/// </summary>
	public GameObject[] bulletPrefabs;
	/// <summary>
	/// When set, the start offset's x is taken as an absolute world x, negated for an inverted
	/// owner, instead of being added to this object's x.
	/// </summary>
	public bool overrideUnitPositionX;
	/// <summary>
	/// Per-combo start offsets; a step without an entry fires from this object's position.
	/// </summary>
	public Vector2[] startPositions;

    public bool CheckAirUnit = false;
    
    /// <summary>
    /// need to use
    /// </summary>
    public virtual bool NeedToUse
    {
        get
        {
            // Any remaining cooldown makes the action unavailable, whatever the targets.
            if(cooldown > 0) return false;
            
            // Counts by enumeration, so any non-empty target list returns true.
            int counter=0;
            foreach (Unit target in targets) 
            {
                counter++;
            }
            return (counter>0);
        }
    }
    
    
    
    /// <summary>
    /// ダメージを与える。
    /// </summary>
    protected void DoStrongDamage()
    {
        ResetCooldown();
        
        float power;
        
        // Every target gets an equal share: 90 power against 3 targets deals 30 to each.
        power = this.power / targets.Count;

        foreach (Unit unit in targets)
        {
            if (hitEffects.Length > currentCombo)
            {
                BoxCollider collider = unit.BodyCollider;
                // Each hit effect is placed at random within a quarter of the body collider's size
                // around its centre, with z fixed at -100.
                Vector2 gap = new Vector2(collider.size.x / 4, collider.size.y / 4);
                Vector2 offset = new Vector2(UnityEngine.Random.Range(-gap.x, gap.x), UnityEngine.Random.Range(-gap.y, gap.y));

                Transform parent = unit.transform.parent;
                Vector2 localPosition = collider.transform.localPosition;
                Vector2 center = collider.center;
                center = new Vector2(localPosition.x + center.x, localPosition.y + center.y);
                // The centre is the collider's local position plus its centre, converted through
                // the unit's parent into world space.
                center = parent.TransformPoint(center);

                Vector3 pos = new Vector3(center.x + offset.x, center.y + offset.y, -100);

                Instantiate(hitEffects[currentCombo], pos, Quaternion.identity);
            }
            
            // Hero units never receive buffs from this attack.
            if (BuffDataList != null && unit.UnitType != UnitType.Hero)
            {
                foreach (BuffData buffData in BuffDataList)
                {
                    BuffManager.AddBuff(buffData, unit);
                }
            }
            unit.DealDamage(power, criticalRate, knockbackDistance);
        }
        
        AccumulateCombo();
    }
    
    /// <summary>
    /// 発射。
    /// </summary>
    protected void FireStrongShot()
    {
        ResetCooldown();
        
        if (bulletPrefabs.Length > currentCombo)
        {
            Vector3 startPosition;
            // Example: owner at (100, 50, 0) with offset (30, 10) fires from (130, 60, 0), or (70,
            // 60, 0) when inverted; with overrideUnitPositionX the x is 30 or -30.
            if (startPositions.Length > currentCombo)
            {
                if (!OwnerCharacter.InverseDirection)
                {
                    if (overrideUnitPositionX)
                        startPosition = new Vector3(startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z);
                    else
                        startPosition = new Vector3(base.transform.position.x + startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, 
					                            base.transform.position.z);
                }
                else 
                {
                    if (overrideUnitPositionX)
                        startPosition = new Vector3(-startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, 
					                            base.transform.position.z);
                    else
                        startPosition = new Vector3(base.transform.position.x - startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, 
					                            base.transform.position.z);
                }
            }
            else
            {
                startPosition = base.transform.position;
            }

            GameObject bulletObject = (GameObject)GameObject.Instantiate(bulletPrefabs[currentCombo], startPosition, bulletPrefabs[currentCombo].transform.rotation);
            Ammo ammo = bulletObject.GetComponent<Ammo>();
            ammo.AttackPower = power;
            ammo.CriticalRate = criticalRate;
            ammo.KnockbackDistance = knockbackDistance;
            ammo.BuffDataList = BuffDataList;
            
            // An inverted owner mirrors the bullet by negating its localScale x.
            if (OwnerCharacter.InverseDirection)
                ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, 1));
            
            // With more hit effects than combo steps the whole array is passed on, otherwise only
            // the current step's effect.
            if (hitEffects.Length > numberOfCombo)
                ammo.hitEffects = hitEffects;
            else if (hitEffects.Length > currentCombo)
                ammo.hitEffects = new GameObject[] { hitEffects[currentCombo] };
        }
        AccumulateCombo();
    }
    
    protected void TriggerStrongEffect(int index)
    {
        AddEffect(OwnerCharacter, index);
    }
    
    /// <summary>
    /// SFXを再生する。
    /// </summary>
    /// <param name="index">Index.</param>
    protected void PlayStrongSfx(int index)
    {
        PlaySfx(index);
    }
}
