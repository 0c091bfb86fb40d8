/*
 * A bullet that turns toward targetPosition and flies there in a straight line at constant speed.
 * On arrival it spawns an explosion with its own rotation, mirrored to match the flying direction,
 * then destroys its root object.
 */
using UnityEngine;


public class TargetedBullet : TargetedAmmo
{
    #region attribute
    [SerializeField]
    private GameObject explosion;
    public float speed = 10f;
    #endregion

    #region method

	protected override void Awake()
	{
		base.Awake();
	}
	
    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();

        // The z rotation is the angle, in degrees, of the vector from the target to the bullet, so
        // a bullet at (0,0) aimed at (10,0) gets 180.
        ammoTransform.eulerAngles = new Vector3(ammoTransform.eulerAngles.x, ammoTransform.eulerAngles.y, Mathf.Atan2(ammoTransform.position.y - targetPosition.y, ammoTransform.position.x - targetPosition.x) * 180 / Mathf.PI);

        iTween.MoveTo(gameObject,
            iTween.Hash("x", targetPosition.x,
            "y", targetPosition.y,
            "speed", speed, "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }

    protected override void Explode()
    {
        IsFlying = false;

        if (explosion != null)
        {
            GameObject newInstance = (GameObject)Instantiate(explosion, ammoTransform.position, ammoTransform.rotation);
            if (newInstance != null)
            {

                // Mirrors the prefab's x scale: negative for Left and positive for Right. Any
                // other direction keeps the scale the prefab had.
                if (FlyingDirection == Character.Direction.Left)
                {
                    newInstance.transform.localScale = new Vector3(-Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
                }
                else if (FlyingDirection == Character.Direction.Right)
                {
                    newInstance.transform.localScale = new Vector3(Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
                }
            }
        }

        Destroy(transform.root.gameObject);
    }

    #endregion
}
