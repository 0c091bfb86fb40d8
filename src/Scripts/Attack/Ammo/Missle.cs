/*
 * A projectile that moves straight along x by distance.x at constant speed through iTween. When
 * the tween ends, Explode spawns the explosion prefab, passes on attack power, critical rate,
 * knockback and flying direction, and destroys the missile.
 */
using UnityEngine;

public class Missle : Ammo
{
    #region attribute

    public GameObject explosion;
    public float speed = 10f;

    #endregion

    #region method

    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();

        // Only x is tweened, so the missile keeps its height.
        iTween.MoveTo(gameObject,
            iTween.Hash("x", ammoTransform.position.x + distance.x,
            "speed", speed, "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }

    protected override void Explode()
    {
        IsFlying = false;
        if (explosion != null)
        {
            GameObject explosionObject = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
            Ammo explosionAmmo = explosionObject.GetComponent<Ammo>();
            explosionAmmo.AttackPower = AttackPower;
            explosionAmmo.CriticalRate = CriticalRate;
            explosionAmmo.KnockbackDistance = KnockbackDistance;
            explosionAmmo.FlyingDirection = FlyingDirection;
        }
        Destroy(gameObject);
    }

    #endregion
}
