/*
 * Fires a bullet that moves linearly by distance at a fixed speed and destroys itself when the
 * move completes. When it fires, it also spawns one entry of bullets per floor. The floors start
 * at the current floor number plus one and step down two floors per bullet. Any floor index
 * outside the environment's floor range is skipped.
 */
using UnityEngine;

public class FissionBullet : Ammo
{
	private EnvManager envManager;
	public GameObject[] bullets;
	public Vector2[] bulletPositions;
    public float speed = 10f;
    
    protected override void Fire()
	{
		IsFlying = true;
		
		// envManager is found here because Fission, which runs right after the tween starts, needs
		// it. As a result, every spawn is based on the position at the moment of firing.
		envManager = GameObject.Find("GameCore").GetComponent<EnvManager>();
		
		iTween.MoveTo(
			gameObject,
			iTween.Hash (
				"x", ammoTransform.position.x + distance.x,
                "y", ammoTransform.position.y + distance.y,
                "speed", speed,
				"easetype", iTween.EaseType.linear,
				"oncomplete", "Explode"
			)
		);
		
		Fission();
	}
    
    protected override void Explode()
	{
		IsFlying = false;
        Destroy(gameObject);
	}
    
    private void Fission()
	{
		// Calc floor index
		int floorIndex = envManager.GetFloorNumberFromPositionY(
			transform.position.y) + 1;
		
		int floorPerBullet = 2;
		
		// Spawn bullets
		for (var i = 0; i < bullets.Length; i++)
		{
			// Example: floor number 1 gives floorIndex 2, so bullets 0, 1 and 2 target floors 2, 0
			// and -2, and the last one is skipped. bulletPositions is indexed together with
			// bullets; it offsets each spawn, and its y also sets the spawn z.
			int fixedFloorIndex = floorIndex - (floorPerBullet * i);
			
			// Skip non-existing floor
			if (fixedFloorIndex >= envManager.NumberOfFloor
				|| fixedFloorIndex < 0)
			{
				continue;
			}
			
			Vector3 floorlocation = envManager.GetPositionOnTargetFloor(
				transform.position,
				fixedFloorIndex
			);
			
            GameObject ammoObject = Instantiate
                (
                    bullets[i],
                    new Vector3
                    (
                        floorlocation.x + bulletPositions[i].x,
                        floorlocation.y + bulletPositions[i].y,
                        bulletPositions[i].y
                    ),
                    Quaternion.identity
                ) as GameObject;
			
			Ammo ammo = ammoObject.GetComponent<Ammo>();
			
			ammo.AttackPower = AttackPower;
			ammo.CriticalRate = CriticalRate;
			ammo.KnockbackDistance = KnockbackDistance;
		}
	}
}
