/*
 * Carries out one special-move step as split melee damage, a projectile or healing over the
 * current targets. Each method resets the cooldown first and advances the combo last. The
 * projectile path also hands the bullet the dictionary stored in SpecialKeyConfig, so that
 * dictionary must be set before FireShot runs.
 */
using UnityEngine;

/// <summary>
/// 必殺技の効果。
/// </summary>
public class SpecialAttack : Action 
{
	/// <summary>
	/// 弾丸Prefab。
	/// </summary>
	[SerializeField]
	private GameObject[] bulletPrefabs;
	/// <summary>
	/// 弾道の初期位置。
	/// </summary>
	[SerializeField]
	private Vector3[] startPositions;

	/// <summary>
	/// 必殺技用Keyで受取るパラメータ一覧
	/// </summary>
	/// <value>The special key config.</value>
	private System.Collections.Generic.Dictionary<string,string> specialKeyConfig;
	public System.Collections.Generic.Dictionary<string,string> SpecialKeyConfig {
		get {
			return specialKeyConfig;
		}
		set {
			specialKeyConfig = value;
		}
	}

	/// <summary>
	/// Dos the melee damage.
	/// </summary>
	public void DoMeleeDamage()
	{
		ResetCooldown();

		if(targets.Count > 0)
		{
			// Damage is shared equally, so 300 power against 3 targets deals 100 to each.
			float power = this.power / targets.Count;
			Vector3? pos = null;

			foreach(Unit target in targets)
			{
				if(hitEffects.Length > currentCombo)
				{
					BoxCollider collider = target.BodyCollider;
					Vector2 gap = new Vector2(collider.size.x / 4, collider.size.y / 4);
					Vector2 offset = new Vector2(Random.Range(-gap.x, gap.x), Random.Range(-gap.y, gap.y));

					Transform parent = target.transform.parent;
					Vector2 localPosition = collider.transform.localPosition;
					Vector2 center = collider.center;
					center = new Vector2(localPosition.x + center.x, localPosition.y + center.y);
					center = parent.TransformPoint(center);

					Vector3 tempPos = new Vector3(center.x + offset.x, center.y + offset.y, -8);
					// The effect point is a running midpoint, so later targets weigh more: for hit
					// points A, B, C the result is A/4 + B/4 + C/2.
					if(pos == null)
						pos = tempPos;
					else
						pos = Vector3.Lerp(pos.Value, tempPos, 0.5f);
				}
				
				if(BuffDataList != null && target.UnitType != UnitType.Hero)
				{					
					foreach(BuffData buffData in BuffDataList)
					{
						BuffManager.AddBuff(buffData, target);
					}
				}
				target.DealDamage(power, criticalRate, knockbackDistance);
			}
			
			// Uses the same condition as inside the loop, and targets is non-empty here, so pos
			// has a value.
			if(hitEffects.Length > currentCombo)
			  Instantiate(hitEffects[currentCombo], pos.Value, Quaternion.identity);
			
		}

		AccumulateCombo();
	}

	/// <summary>
	/// 飛び道具を発射する。
	/// </summary>
	public void FireShot()
	{
		ResetCooldown();
		
		if(bulletPrefabs.Length > currentCombo)
		{
			Vector3 startPosition;
			// Offsets here are Vector3, so each step also sets its own z; x is mirrored when the
			// owner is inverted.
			if(startPositions.Length > currentCombo)
			{
				if(!OwnerCharacter.InverseDirection)
					startPosition = new Vector3(base.transform.position.x + startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + startPositions[currentCombo].z);
				else
					startPosition = new Vector3(base.transform.position.x - startPositions[currentCombo].x, base.transform.position.y + startPositions[currentCombo].y, base.transform.position.z + startPositions[currentCombo].z);
			}
			else
			{
				startPosition = base.transform.position;
			}
			
			GameObject bulletObject = (GameObject)GameObject.Instantiate(bulletPrefabs[currentCombo], startPosition, Quaternion.identity);
			Ammo ammo = bulletObject.GetComponent<Ammo>();
			ammo.AttackPower = power;
			ammo.CriticalRate = criticalRate;
			ammo.KnockbackDistance = knockbackDistance;
			ammo.SpecialKeyConfig = SpecialKeyConfig;
			
			FlipAmmo(ammo);
			if(OwnerCharacter.InverseDirection)
				ammo.transform.localScale = Vector3.Scale(ammo.transform.localScale, new Vector3(-1, 1, 1));

			if(hitEffects.Length > numberOfCombo)
				ammo.hitEffects = hitEffects;
			else if(hitEffects.Length > currentCombo)
				ammo.hitEffects = new GameObject[]{hitEffects[currentCombo]};

			// Only a non-null list is assigned, leaving the bullet's own list untouched otherwise.
			if(BuffDataList != null)
			    ammo.BuffDataList = BuffDataList;
		}
		
		AccumulateCombo();
	}

	/// <summary>
	/// HPを回復する。
	/// </summary>
	public void Heal()
	{
		ResetCooldown();
		
		foreach(Unit target in targets)
		{
			// Only damaged units are healed and get the effect, but buffs below reach every
			// non-Hero target whatever its HP.
			if(target.Hp < target.MaxHp)
			{
				target.HealDamage(power, criticalRate);
				
				if(hitEffects.Length > currentCombo)
				   Instantiate(hitEffects[currentCombo], CalculateEffectPosition(target), Quaternion.identity);
			}
			
			if(BuffDataList != null && target.UnitType != UnitType.Hero)
			{
				foreach(BuffData buffData in BuffDataList)
				{
					BuffManager.AddBuff(buffData, target);
				}
			}
		}
		
		AccumulateCombo();
	}
}
