/*
 * Moves the missile from its spawn point toward a target whose x is a world coordinate and whose y
 * is an offset above FloorHeight, using two separate iTween value tweens that run for
 * dropDuration. The x tween eases out, starting fast and ending slow, while the y tween eases in,
 * starting slow and ending fast, so together they trace a curved drop. Only the y tween has a
 * completion callback, and that callback triggers Explode. Explode either spawns an explosion
 * object that carries this missile's combat values, or plays the skeleton "Exploded" animation in
 * place.
 */
using UnityEngine;

public class DropMissle : Ammo
{
	[SerializeField]
	private SkeletonAnimation bulletAnimation;
	
	public Vector2 targetLocation;
	private Vector2 worldTargetLocation;
	public GameObject explosion;
	
	public float dropDuration = 2;

	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		
		// Calc world target location
		worldTargetLocation = new Vector2
		(
			targetLocation.x,
			FloorHeight + targetLocation.y
		);
		
		// Both tweens use dropDuration, so they finish together. Each one drives a single axis
		// through UpdatePositionX or UpdatePositionY, and each of those copies the other
		// coordinates unchanged, so the two tweens never overwrite each other's axis.
		iTween.ValueTo
		(
			gameObject,
			iTween.Hash
			(
				"from", ammoTransform.position.x,
				"to", worldTargetLocation.x,
				"time", dropDuration,
				"easetype", iTween.EaseType.easeOutSine,
				"onupdate", "UpdatePositionX"
			)
		);
		
		iTween.ValueTo
		(
			gameObject,
			iTween.Hash
			(
				"from", ammoTransform.position.y,
				"to", worldTargetLocation.y,
				"time", dropDuration,
				"easetype", iTween.EaseType.easeInQuad,
				"onupdate", "UpdatePositionY",
				"oncomplete", "Explode"
			)
		);
		
		ammoRigidbody.WakeUp();
	}
	
	private void UpdatePositionX(float value)
	{
		ammoTransform.position = new Vector3
		(
			value,
			ammoTransform.position.y,
			ammoTransform.position.z
		);
	}
	
	private void UpdatePositionY(float value)
	{
		ammoTransform.position = new Vector3
		(
			ammoTransform.position.x,
			value,
			ammoTransform.position.z
		);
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
			
			// The explosion prefab needs an Ammo component, because the lines below write to it
			// without a null check. It takes this missile's attack, critical and knockback values
			// and its flying direction.
			Ammo explosionAmmo = explosionObject.GetComponent<Ammo>();
			// Setting explode effect power
			explosionAmmo.AttackPower = AttackPower;
			explosionAmmo.CriticalRate = CriticalRate;
			explosionAmmo.KnockbackDistance = KnockbackDistance;
			// Setting explode effect directon
			explosionAmmo.FlyingDirection = FlyingDirection;
		}
		else
		{
			// Play explode animation
			bulletAnimation.animationName = "Exploded";
			bulletAnimation.useAnimationName = true;
			bulletAnimation.loop = false;
			bulletAnimation.state.SetAnimation
			(
				bulletAnimation.animationName,
				bulletAnimation.loop
			);
			
			// With the collider disabled, the exploded missile raises no further trigger events.
			// This branch leaves the object alive; DestroyBullet is what removes it.
			collider.enabled = false;
		}
	}
	
	public void DestroyBullet()
	{
		Destroy(gameObject);
	}
}
