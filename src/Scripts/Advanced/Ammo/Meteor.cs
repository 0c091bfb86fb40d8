/*
 * Moves a meteor at constant speed, over dropDuration, to a point offset from its start:
 * horizontally by an amount mirrored to the flying direction, and vertically to an offset above
 * FloorHeight. On arrival it spawns the optional explosion with its combat values and destroys
 * itself.
 */
using UnityEngine;

public class Meteor : Ammo
{
    public Vector2 targetLocation;
    private Vector3 worldTargetLocation;
    public GameObject explosion;
    
    public float dropDuration = 1;
    
    protected override void Fire()
	{
		IsFlying = true;

        RefreshFlyingDirection();

        if (FlyingDirection == Character.Direction.Left)
        {
            // Only the sign is forced, so an offset of 5 becomes -5 for Left and stays 5 for
            // Right. This overwrites the targetLocation field itself.
            targetLocation.x = -Mathf.Abs(targetLocation.x);
        }
        else if (FlyingDirection == Character.Direction.Right)
        {
            targetLocation.x = Mathf.Abs(targetLocation.x);
        }
		
		// Unlike y, which is based on FloorHeight, x is relative to the meteor's current position;
		// z keeps the current z so the move stays in one plane.
		worldTargetLocation = new Vector3(
			ammoTransform.position.x + targetLocation.x,
			FloorHeight + targetLocation.y,
			ammoTransform.position.z
		);
		
		iTween.MoveTo(
			gameObject,
			iTween.Hash(
				"position", worldTargetLocation,
				"time", dropDuration,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "Explode"
			)
		);
		
		ammoRigidbody.WakeUp();
	}
	
	protected override void Explode()
	{
		// Stop all current tweeners
		iTween.Stop(this.gameObject);
		
		// Create explosion effect if has specified
		if (explosion != null)
		{
			GameObject explosionObject = Instantiate
			(
				explosion,
				transform.position,
				Quaternion.identity
			) as GameObject;
			
			Ammo explosionAmmo = explosionObject.GetComponent<Ammo>();
			// Setting explode effect power
			explosionAmmo.AttackPower = AttackPower;
			explosionAmmo.CriticalRate = CriticalRate;
			explosionAmmo.KnockbackDistance = KnockbackDistance;
		}

        // The meteor is destroyed whether or not an explosion prefab is set.
        Destroy(gameObject);
	}
    
}
