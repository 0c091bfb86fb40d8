/*
 * Runs an ice fence through named sprite animations. Fire starts each ice piece's Appear clip at a
 * random frame. Charge switches the pieces to Charge and attaches an electric-arc instance under
 * each matching anchor. Explode plays Decay on the arcs and Explode on the ice. Trigger enter and
 * exit keep a list of the Units currently inside. DoIceDamage hits each of those Units with this
 * ammo's values, spawns a random hit effect on each, then destroys the arcs and empties the arc
 * list. That list is shared by Charge, Explode and DoIceDamage, so an Explode that runs after
 * DoIceDamage finds no arcs to decay.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceFence : Ammo
{
    private const string APPEAR_ANIMATION_NAME = "Appear";
    private const string CHARGE_ANIMATION_NAME = "Charge";
    private const string EXPLODE_ANIMATION_NAME = "Explode";
    private const string DECAY_ANIMATION_NAME = "Decay";
    private const string FLASH_ANIMATION_NAME = "Flash";
    
    private List<Unit> targets;
    private List<GameObject> electricArcs;
    
    public exSpriteAnimation[] iceAnimations;
    public GameObject[] electricArcPrefabs;
    public Transform[] electricArcTransforms;
    
    protected override void Awake()
    {
        base.Awake();
        
        targets = new List<Unit>();
        electricArcs = new List<GameObject>();
    }
	
    protected override void Fire()
    {
        IsFlying = true;
        
        foreach(exSpriteAnimation iceAnimation in iceAnimations)
        {
            exSpriteAnimState appearState = iceAnimation.GetAnimation(
                APPEAR_ANIMATION_NAME);
                
            // Each ice piece starts its Appear clip at its own random frame index, chosen from 0
            // up to but not including the clip's frame count.
            int count = appearState.frameTimes.Count;
            int randomIndex = Random.Range(0, count);
            
            iceAnimation.Play(APPEAR_ANIMATION_NAME, randomIndex);
        }
    }
    
    private void Charge()
    {
        foreach(exSpriteAnimation iceAnimation in iceAnimations)
        {
            iceAnimation.Play(CHARGE_ANIMATION_NAME);
        }

        for(int i = 0; i < electricArcPrefabs.Length; i++)
        {
            // A prefab is skipped when its index is at or beyond the length of
            // electricArcTransforms, so prefabs beyond the anchor count are ignored.
            if(electricArcTransforms.Length > i)
            {
                GameObject prefab = electricArcPrefabs[i];
                GameObject child = GameObject.Instantiate(prefab)
                    as GameObject;
                
                Transform childTransform = child.transform;

                // Each arc is parented to its anchor and reset to the anchor's origin, rotation
                // and unit scale, so it moves with that anchor.
                childTransform.parent = electricArcTransforms[i];
                childTransform.localPosition = Vector3.zero;
                childTransform.localRotation = Quaternion.identity;
                childTransform.localScale = Vector3.one;
                
                electricArcs.Add(child);
            }
        }
    }
    
    protected override void Explode()
    {
        IsFlying = false;
        
        foreach(GameObject electricArc in electricArcs)
        {
            exSpriteAnimation electricArcAnimation =
                electricArc.GetComponent<exSpriteAnimation>();
            electricArcAnimation.Play(DECAY_ANIMATION_NAME);
        }
        
        foreach(exSpriteAnimation iceAnimation in iceAnimations)
        {
            iceAnimation.Play(EXPLODE_ANIMATION_NAME);
        }
	}
    
    protected override void OnTriggerEnter(Collider other)
    {
        Unit newTarget = other.GetComponent<Unit>();

        // The Contains check keeps duplicates out, so a unit that enters with several colliders is
        // hit once per DoIceDamage. Any one of those colliders leaving removes the unit.
        if(newTarget != null && !targets.Contains(newTarget))
        {
            targets.Add(newTarget);
        }
    }
 
    protected void OnTriggerExit(Collider other)
    {
        Unit newTarget = other.GetComponent<Unit>();
		
        if(newTarget != null)
        {
            targets.Remove(newTarget);
        }
    }

    protected override void SelfDestroy()
    {
        Destroy(gameObject);
    }
    
    private void DoIceDamage()
    {
        foreach(Unit target in targets)
        {
            // Create damage effect
            if (hitEffects != null && hitEffects.Length > 0)
            {
                GameObject hitEffect = hitEffects[
                    Random.Range(0, hitEffects.Length)];
                    
                // The cast requires every target's collider to be a BoxCollider. The effect
                // appears at a random point within plus or minus a quarter of the box size around
                // its world center, with z set 0.001 below the target's z.
                BoxCollider bodyCollider = (BoxCollider)target.collider;
                Vector2 randomRegion = new Vector2(bodyCollider.size.x / 4,
                    bodyCollider.size.y / 4);
                
                Vector2 randomLocation = new Vector2(
                    Random.Range(-randomRegion.x, randomRegion.x),
                    Random.Range(-randomRegion.y, randomRegion.y)
                );
                
                Transform targetTransform = target.transform;
                
                Vector3 targetLocalCenter =
                    targetTransform.TransformPoint(
                        ((BoxCollider)target.collider).center);

                Vector3 spawnLocation = new Vector3(
                    targetLocalCenter.x + randomLocation.x,
                    targetLocalCenter.y + randomLocation.y,
                    targetTransform.position.z - 0.001f
                );
                
                Instantiate(hitEffect, spawnLocation, Quaternion.identity);
            }

			// Do damage
            target.DealDamage(AttackPower, CriticalRate, KnockbackDistance);
        }
        
        // Destroy Electric
        foreach(GameObject electricArc in electricArcs)
        {
            Destroy(electricArc);
        }
        
        // Clearing the list here leaves Explode no arcs to play Decay on afterwards.
        electricArcs.Clear();
	}
    
    public override void PlayAmmoSfx(int index)
    {
        // An index past the end of sfxClips plays nothing.
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
}
