/*
 * Launches a bomb with a fixed initial velocity whose horizontal sign follows the flying
 * direction, and destroys the bomb once its default sprite animation has played past its length.
 * Fission splits the bomb into DropMissle bullets and shell objects. Each bullet takes its target
 * and drop time from arrays that share its index. Each shell is thrown off with random spin and a
 * velocity derived from the bomb's own. Fission then clears the bomb's vertical velocity.
 */
using UnityEngine;

public class FissionBomb : Ammo
{
	private exSpriteAnimation spriteAnimation;
	private exSpriteAnimState fissionAnimation;
	public Vector2 initialVelocity = new Vector2(10, 8);
	public Vector2[] targetLocations;
	public float[] dropDurations;
	public GameObject[] bullets;
	public GameObject[] shells;
	
	protected override void Awake()
	{
		base.Awake();
		
		spriteAnimation = GetComponent<exSpriteAnimation>();
		fissionAnimation = spriteAnimation.GetAnimation(
			spriteAnimation.defaultAnimation.name);
	}
	
	protected override void Fire()
	{
		IsFlying = true;
		RefreshFlyingDirection();
		
		if (FlyingDirection == Character.Direction.Left)
		{
			// Only the sign of x changes and the magnitude stays, so (10, 8) fired left becomes
			// (-10, 8). Any direction other than Left or Right keeps the configured value.
			initialVelocity.x = Mathf.Abs(initialVelocity.x) * -1;
		}
		else if (FlyingDirection == Character.Direction.Right)
		{
			initialVelocity.x = Mathf.Abs(initialVelocity.x);
		}
		
		ammoRigidbody.velocity = initialVelocity;
		ammoRigidbody.WakeUp();
	}
	
	protected override void Explode()
	{
		IsFlying = false;
		ammoRigidbody.Sleep();
		Destroy(gameObject);
	}
	
	protected void Update()
	{
		// The animation clock is checked every frame, and Explode runs once the clock passes the
		// clip length.
		if (fissionAnimation.time > fissionAnimation.length)
		{
			Explode();
		}
	}

	private void Fission()
	{
		// Instantiate bullets
		for (var i = 0; i < bullets.Length; i++)
		{
			GameObject bulletObject = Instantiate
			(
				bullets[i],
				new Vector3
				(
					transform.position.x,
					transform.position.y,
					targetLocations[i].y
				),
				Quaternion.identity
			) as GameObject;
			
			// Setting bullet attribute
			DropMissle missle = bulletObject.GetComponent<DropMissle>();
			
			missle.AttackPower = AttackPower;
			missle.CriticalRate = CriticalRate;
			missle.KnockbackDistance = KnockbackDistance;
			missle.targetLocation = targetLocations[i];
			missle.dropDuration = dropDurations[i];
			missle.FlyingDirection = FlyingDirection;
		}
		
		// Instantiate shells
		foreach (GameObject shell in shells)
		{
			GameObject shellObject = Instantiate
			(
				shell,
				transform.position,
				Quaternion.identity
			) as GameObject;
			
			Rigidbody shellRigidbody = shellObject.GetComponent<Rigidbody>();
			shellRigidbody.angularVelocity = new Vector3
			(
				0,
				0,
				Random.Range(-10.0f, 10.0f)
			);
			
			// The Bomb is found through the shell's rigidbody, which is on the same object. Its x
			// velocity is the bomb's x velocity plus a value between -2 and 1. Its y velocity
			// falls between -vy and vy - 2, so vy = 8 gives a range of -8 to 6.
			Bomb bomb = shellRigidbody.GetComponent<Bomb>();
			bomb.initialVelocity = new Vector3
			(
				ammoRigidbody.velocity.x + Random.Range(-2.0f, 1.0f),
				Random.Range(-ammoRigidbody.velocity.y, ammoRigidbody.velocity.y-2.0f),
				0
			);
			bomb.FloorHeight = FloorHeight;
			bomb.FlyingDirection = FlyingDirection;
		}
		
		// The vertical velocity is zeroed only after the shells are spawned, so their velocities
		// are based on the velocity before the split. The bomb itself then keeps only its
		// horizontal motion.
		ammoRigidbody.velocity = new Vector3
		(
			ammoRigidbody.velocity.x,
			0,
			0
		);
	}
}
