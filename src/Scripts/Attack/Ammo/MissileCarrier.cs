/*
 * Turns one carrier into a volley of falling missiles. Fire spreads noOfBullet copies of the
 * bullet prefab across evenly spaced screen columns and gives each DropMissle the carrier's attack
 * stats, a landing point and a drop time, then destroys the carrier at once. Explode stops any
 * iTween motion, spawns the explosion prefab with the same stats and removes the carrier.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissileCarrier : Ammo
{
    #region attribute

    [SerializeField]
    GameObject bullet;

    public Vector2 targetLocation;
    private Vector3 worldTargetLocation;

    [SerializeField]
    private int noOfBullet = 5;

    public GameObject explosion;
    public float dropDuration = 1.0f;

    #endregion

    #region method

    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();

        Debug.Log(Camera.main.GetScreenWidth() + ":" + Camera.main.GetScreenHeight());

        List<float> targetList = new List<float>();
        for (int i = 0; i < noOfBullet; i++)
        {
            // Columns run from the right screen edge to the left in equal steps, and the step uses
            // integer division. With Screen.width 1000 and five missiles, the offsets from the
            // camera x are +500, +250, 0, -250 and -500.
            targetList.Add(Camera.main.transform.position.x + (Screen.width / 2) - i * Screen.width / (noOfBullet - 1));
        }

        Vector3 ammoLocation = transform.position;

        for (int i = 0; i < noOfBullet; i++)
        {
            // Each pick removes its column, so no two missiles share one.
            int targetIndex = Random.Range(0, targetList.Count);
            // The start height is the camera y plus half the screen height plus 200 to 249,
            // because the int overload of Random.Range never returns 50.
            GameObject missileObject = Instantiate(bullet, new Vector3(targetList[targetIndex], Camera.main.transform.position.y + (Screen.height / 2) + Random.Range(0, 50) + 200, ammoLocation.z), Quaternion.identity) as GameObject;
            DropMissle missile = missileObject.GetComponent<DropMissle>();
            missile.AttackPower = AttackPower;
            missile.CriticalRate = CriticalRate;
            missile.KnockbackDistance = KnockbackDistance;
            // Each missile lands 30 above the carrier's y, in its own column.
            missile.targetLocation = new Vector2(targetList[targetIndex], ammoLocation.y + 30);
            // Each missile gets its own drop time between 0.5 and 1.2, so they land at different
            // moments.
            missile.dropDuration = Random.Range(0.5f, 1.2f);
            targetList.RemoveAt(targetIndex);
        }

        Destroy(gameObject);
    }

    protected override void Explode()
    {
        iTween.Stop(gameObject);
        if (explosion != null)
        {
            GameObject explosionObject = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
            Ammo explosionAmmo = explosionObject.GetComponent<Ammo>();
            explosionAmmo.AttackPower = AttackPower;
            explosionAmmo.CriticalRate = CriticalRate;
            explosionAmmo.KnockbackDistance = KnockbackDistance;
        }
        Destroy(gameObject);
    }

    #endregion
}
