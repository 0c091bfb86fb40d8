/*
 * Turns one combo step of a ranged attack into direct damage on the nearest target or into a
 * spawned bullet that carries the attack's stats. Each entry point resets the cooldown first and
 * advances the combo last. In between, currentCombo picks that step's bullet prefab, start offset
 * and hit effect. FireShot and FireTargetedShot both build the projectile through SetupAmmo, and
 * the targeted variant also gives the bullet the world position of the first target's body
 * collider.
 */
using UnityEngine;

/// <summary>
/// 遠隔攻撃。
/// </summary>
public class RangedAttack : Action
{
	/// <summary>
	/// 弾丸Prefab。
	/// </summary>
	public GameObject[] bulletPrefabs;
	/// <summary>
	/// When set, the start offset's x is used as an absolute world x (negated when the owner is
	/// inverted) instead of being added to this object's x.
	/// </summary>
	public bool overrideUnitPositionX;
	/// <summary>
	/// Start offsets indexed by combo step; a step with no entry fires from this object's own x and
	/// y.
	/// </summary>
	public Vector2[] startPositions;

	/// <summary>
	/// 遠隔ダメージを与える。
	/// </summary>
	private void DoRangedDamage()
	{
		ResetCooldown();

		Unit target = null;
		// Any real distance is below this, so the first unit checked becomes the first pick; with
		// no targets the target stays null and only the combo advances.
		float minDistance = int.MaxValue;

		foreach (Unit unit in targets)
		{
			float distance = Vector3.Distance(unit.transform.position, this.transform.position);
			if(distance < minDistance)
			{
				minDistance = distance;
				target = unit;
			}
		}

		if(target != null)
		{
			GameObject hitEnter = null;

			// With more hit effects than combo steps a random one is used, otherwise the effect
			// for the current step if one exists.
			if(hitEffects.Length > numberOfCombo)
				hitEnter = hitEffects[Random.Range(0, hitEffects.Length)];
			else if(hitEffects.Length > currentCombo)
				hitEnter = hitEffects[currentCombo];

			if(hitEffects.Length > currentCombo)
			{
				BoxCollider collider = target.BodyCollider;
				// The hit effect lands at a random point within a quarter of the body collider's
				// size around its centre: an 80 by 120 collider gives up to ±20 in x and ±30 in y.
				Vector2 gap = new Vector2(collider.size.x / 4, collider.size.y / 4);
				Vector2 offset = new Vector2(Random.Range(-gap.x, gap.x), Random.Range(-gap.y, gap.y));

				Transform parent = target.transform.parent;
				Vector2 localPosition = collider.transform.localPosition;
				Vector2 center = collider.center;
				center = new Vector2(localPosition.x + center.x, localPosition.y + center.y);
				// The centre is the collider's local position plus its centre, converted to world
				// space through the target's parent transform.
				center = parent.TransformPoint(center);

				Vector3 pos = new Vector3(center.x + offset.x, center.y + offset.y, -100);

				Instantiate(hitEnter, pos, Quaternion.identity);
			}


			// Buffs are applied to every target except Hero units.
			if(BuffDataList != null && target.UnitType != UnitType.Hero)
			{
				foreach(BuffData buffData in BuffDataList)
				{
					BuffManager.AddBuff(buffData, target);
				}
			}
			target.DealDamage(power, criticalRate, knockbackDistance);			
		}

		AccumulateCombo();
	}

	/// <summary>
	/// 発射。
	/// </summary>
	private void FireShot()
	{
		ResetCooldown();

		if(bulletPrefabs.Length > currentCombo)
		{
			Vector3 startPosition;
			// Example: owner at (100, 50, 0), offset (30, 10), prefab z 5 gives (130, 60, 5), or
			// (70, 60, 5) when inverted; with overrideUnitPositionX the x becomes 30 or -30.
			if(startPositions.Length > currentCombo)
			{
				if(!OwnerCharacter.InverseDirection)
				{
					if(overrideUnitPositionX)
						startPosition = new Vector3(startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
					else
						startPosition = new Vector3(base.transform.position.x + startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				}
				else 
				{
					if(overrideUnitPositionX)
						startPosition = new Vector3(-startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
					else
						startPosition = new Vector3(base.transform.position.x - startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				}
			}
			else
			{
				startPosition = new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
			}

			GameObject bulletObject = (GameObject)GameObject.Instantiate(bulletPrefabs[currentCombo], startPosition, bulletPrefabs[currentCombo].transform.rotation);
			Ammo ammo = SetupAmmo(bulletObject);
		}

		AccumulateCombo();
	}

	/// <summary>
	/// ターゲット指定の射撃。
	/// </summary>
	private void FireTargetedShot()
	{
		ResetCooldown();

		if(bulletPrefabs.Length > currentCombo && targets.Count > 0)
		{
			Vector3 startPosition;
			if(startPositions.Length > currentCombo)
			{
				if(!OwnerCharacter.InverseDirection)
					startPosition = new Vector3(base.transform.position.x + startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				else
					startPosition = new Vector3(base.transform.position.x - startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
			}
			else
			{
				startPosition = new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
			}
			
			GameObject bulletObject = (GameObject)GameObject.Instantiate(bulletPrefabs[currentCombo], startPosition, bulletPrefabs[currentCombo].transform.rotation);
			Ammo ammo = SetupAmmo(bulletObject);

			//ターゲットを指定する。
			Transform targetTransform = targets[0].transform;
			Transform parent = targetTransform.parent;
			Transform bodyColliderTrans = targetTransform.Find("Colliders/Body");

			((TargetedAmmo)ammo).targetPosition = bodyColliderTrans.position;
		}

		AccumulateCombo();
	}

	/// <summary>
	/// Setups the ammo.
	/// </summary>
	/// <returns>The ammo.</returns>
	/// <param name="bulletObject">Bullet object.</param>
	private Ammo SetupAmmo(GameObject bulletObject)
	{
		Ammo ammo = bulletObject.GetComponent<Ammo>();
		ammo.AttackPower = Power;
		ammo.CriticalRate = criticalRate;
		ammo.KnockbackDistance = knockbackDistance;
		// The firing object's current y is handed over as the bullet's floor height.
		ammo.FloorHeight = base.transform.position.y;
		ammo.BuffDataList = BuffDataList;

		// FlipAmmo runs first, then the localScale x is mirrored for an inverted owner.
		FlipAmmo(ammo);
		if(OwnerCharacter.InverseDirection)
			ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, 1));
		

		// The whole effect array goes to the bullet when it has more entries than combo steps;
		// otherwise only the current step's effect is sent.
		if(hitEffects.Length > numberOfCombo)
			ammo.hitEffects = hitEffects;
		else if(hitEffects.Length > currentCombo)
			ammo.hitEffects = new GameObject[]{hitEffects[currentCombo]};

		return ammo;
	}

	/// <summary>
	/// エフェクト。
	/// </summary>
	/// <param name="index">Index.</param>
	private void TriggerRangedEffect(int index)
	{
		AddEffect(OwnerCharacter, index);
	}

	/// <summary>
	/// SFXを再生する。
	/// </summary>
	/// <param name="index">Index.</param>
	public void PlayRangedSfx(int index)
	{
		PlaySfx(index);
	}
}
