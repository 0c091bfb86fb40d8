/*
 * Ammo that moves linearly at a set speed to its spawn position plus distance and then explodes.
 * It spawns an explosion mirrored to the flight direction and destroys its root object.
 */
using UnityEngine;

public class Bullet : Ammo
{
    #region Fields
    [SerializeField]
    private GameObject explosion;
    public float       speed = 10f;
    #endregion

    #region Monobehaviour Event
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region Private Method
    protected override void Fire()
    {
        IsFlying = true;
        // Must come before MoveTo so distance.x carries the direction's sign.
        RefreshFlyingDirection();

        // With speed instead of time, the travel time is the path length divided by speed;
        // oncomplete calls Explode by name.
        iTween.MoveTo(gameObject, iTween.Hash("x", ammoTransform.position.x + distance.x,
                                              "y", ammoTransform.position.y + distance.y,
                                              "speed", speed,
                                              "easetype", iTween.EaseType.linear,
                                              "oncomplete", "Explode"));
    }

    protected override void Explode()
    {
        IsFlying = false;

        if (explosion != null) {
            var boomObj = (GameObject)Instantiate(explosion, ammoTransform.position, ammoTransform.rotation);

            if (boomObj != null) {
                // Left gives the explosion a negative x scale and Right a positive one. None keeps
                // the scale the prefab was instantiated with.
                if ((FlyingDirection == Character.Direction.Left)) {
                    boomObj.transform.localScale = new Vector3(-Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
                } else if (FlyingDirection == Character.Direction.Right) {
                    boomObj.transform.localScale = new Vector3(Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
                }
            }
        }

        // Destroys the whole hierarchy this bullet sits in, not just its own object.
        Destroy (transform.root.gameObject);
    }
    #endregion
}
