/*
 * Melee action that splits `power` evenly across every sighted target and applies buffs to
 * non-hero targets. It spawns one hit effect at a point blended from the targets' bodies, then
 * advances the combo. The effect and sound methods forward to the base helpers.
 */
using UnityEngine;

public class MeleeAttack : Action
{
	#region Methods

	public void DoMeleeDamage()
	{
		// The cooldown restarts and the combo advances even when no target is in sight.
		ResetCooldown();
		if (targets.Count > 0)
		{
            // The split is even: `power` 90 against three targets deals 30 to each.
            float damage = power / targets.Count;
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
					Vector3 position = new Vector3(center.x + offset.x, center.y + offset.y, -100f);
					if (bestPosition.HasValue)
					{
						// Later targets weigh more in the blend: three positions A, B and C end at
						// A/4 + B/4 + C/2.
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

                target.DealDamage(damage, criticalRate, knockbackDistance);
			}
			if (hitEffects.Length > currentCombo)
			{
				// The guard matches the loop's, and there is at least one target, so
				// `bestPosition` is set.
				Instantiate(hitEffects[currentCombo], bestPosition.Value, Quaternion.identity);
			}
		}
		AccumulateCombo();
	}

	private void TriggerMeleeEffect(int index)
	{
		AddEffect(OwnerCharacter, index);
	}

	public void PlayMeleeSfx()
	{
		PlaySfx(0);
	}

	public void PlayMeleeSfx(int index)
	{
		PlaySfx(index);
	}

	#endregion
}
