/*
 * Runs a lightning strike: it snaps to the main camera's height at a fixed z and destroys itself
 * once its skeleton animation reports completion. The trigger collects Units whose attached
 * rigidbody carries a Unit component, for as long as they overlap. DoLightningDamage splits
 * AttackPower evenly among the collected Units and applies buffs to the non-summon ones.
 * ShakeCamera shakes the main camera, and DoKnockback repulses every non-summon character in the
 * enemy spawn list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lightning : Ammo
{
	private const string DO_DAMAGE = "DoDamage";
	
	private List<Unit> targets;
	
	[SerializeField]
	private SkeletonAnimation skeletonAnimation;
	
	private UnitManager unitManager;
	
	protected override void Awake()
	{
		base.Awake();
		
		targets = new List<Unit> ();
		
		if (skeletonAnimation == null)
		{
			skeletonAnimation = GetComponent<SkeletonAnimation>();
		}
		
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		
		Vector3 position = transform.position;
		// Only x keeps its spawn value: y follows the camera, and z is forced to -100, the same z
		// the hit effects use below.
		position.y = Camera.mainCamera.transform.position.y;
		position.z = -100;
		transform.position = position;
	}
	
	private void Update()
	{
		if (skeletonAnimation.state.IsComplete())
		{
			Explode ();
		}
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		
		iTween.Stop(gameObject);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Forwarding stay to enter adds units that are already overlapping on any later physics step,
	/// and the Contains check makes repeated adds harmless.
	/// </summary>
	protected override void OnTriggerStay(Collider other)
	{
		OnTriggerEnter(other);
	}
	
	protected override void OnTriggerEnter(Collider other)
	{
		// Units are found through the collider's attached rigidbody, so every collider of one unit
		// maps to the same entry, and a collider without a rigidbody is ignored.
		Unit target = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Unit>() : null;
		
		if (target != null && !targets.Contains(target))
		{
			targets.Add(target);
		}
	}
	
	protected void OnTriggerExit(Collider other)
	{
		Unit target = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Unit>() : null;
		
		if (target != null)
		{
			targets.Remove(target);
		}
	}
	
	private void DoLightningDamage()
	{
        if (targets.Count <= 0)
        {
            return;
        }
        
        // Damage is shared among the targets: an AttackPower of 90 against three targets deals 30
        // to each. The early return above means the division never happens with zero targets.
        float originAttackPower = AttackPower;
        float numTarget = (float)targets.Count;
        float reduceAttackPower = originAttackPower / numTarget;
		
		foreach(Unit target in targets)
		{
			// Create damage effect
			if (hitEffects != null && hitEffects.Length > 0)
			{
				GameObject hitEffect = hitEffects [
					Random.Range(0, hitEffects.Length)];
					
				BoxCollider bodyCollider = target.BodyCollider;
				Vector2 randomRegion = new Vector2 (bodyCollider.size.x / 4,
					bodyCollider.size.y / 4);
				
				Vector2 randomLocation = new Vector2(
					Random.Range (-randomRegion.x, randomRegion.x),
					Random.Range (-randomRegion.y, randomRegion.y)
				);
				
				// The hit point is built from the collider object's localPosition plus the box
				// center, converted through the unit's parent, then jittered by up to a quarter of
				// the box size on each axis.
				Transform parentTransform = target.transform.parent;
				Vector2 localPosition = bodyCollider.transform.localPosition;
				Vector2 center = bodyCollider.center;
				center = new Vector2 (localPosition.x + center.x,
					localPosition.y + center.y);
				center = parentTransform.TransformPoint(center);

				Vector3 spawnLocation = new Vector3 (
					center.x + randomLocation.x,
					center.y + randomLocation.y,
					-100.0f
				);
                
				Instantiate (hitEffect, spawnLocation, Quaternion.identity);
			}
			
			// Do damage
            if (BuffDataList != null && target.UnitType != UnitType.SummonUnit)
            {
                // Add buff effects
                foreach(BuffData currentBuffData in BuffDataList)
                {
                    BuffManager.AddBuff(currentBuffData, target);
                }
            }
			target.DealDamage(reduceAttackPower, CriticalRate, KnockbackDistance);
		}
	}
    
    private void ShakeCamera()
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(
            "x", 40,
            "time", 0.6f,
            "easetype", iTween.EaseType.spring
        ));
    }
    
    private void DoKnockback()
    {
        if (this.unitManager != null)
        {
        	foreach (KeyValuePair<string, Character> entry in unitManager.UnitCounter.EnemySpawnList)
        	{
                if(entry.Value.UnitType != UnitType.SummonUnit)
                {
                    // This repulses every listed non-summon enemy, whether or not it is inside the
                    // strike, with 0 and 450 as the arguments.
                    entry.Value.DoRepulse(0, 450);
                }
        	}
        }
    }
    
    public override void PlayAmmoSfx(int index)
    {
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
}
