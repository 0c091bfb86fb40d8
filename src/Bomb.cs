/*
 * Ammo that launches with initialVelocity under physics. It explodes once its y falls below
 * FloorHeight, spawning explosionPrefab and destroying itself.
 */
using UnityEngine;

public class Bomb : Ammo
{
    #region Fields
    private const string EXPLODE_ANIMATION_NAME = "Explode";

    public GameObject explosionPrefab;
    public Vector2 initialVelocity = new Vector2 (10f, 5f);
    #endregion

    #region Private Method
    protected override void Fire()
    {
        IsFlying = true;

        ammoRigidbody.velocity = initialVelocity;
        // Wakes the body that the base Awake put to sleep.
        ammoRigidbody.WakeUp ();
    }

    protected override void Explode()
    {
        IsFlying = false;

        ammoRigidbody.Sleep();

        if (explosionPrefab != null) {
            Instantiate (explosionPrefab, ammoTransform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }

    protected void Update()
    {
        if (IsFlying) {
            // Checked every frame, but only while flying.
            if (ammoTransform.position.y < FloorHeight) {
                Explode();
            }
        }
    }

    #endregion
}
