/*
 * Ammo that grows and travels over a fixed time using iTween tweens, can fade out on the way, and
 * explodes by destroying itself when the move completes. Hits go through the base handler. With
 * damageTideOut, each hit also lowers AttackPower by the HP it removed.
 */
using UnityEngine;

public class Blast : Ammo
{
    #region Fields
    public bool        fadeOut;
    public bool        damageTideOut;
    public float       scale = 1.0f;
    public float       time = 0.5f;
    private exSprite   sprite;
    #endregion

    #region Monobehaviour Event
    protected override void Awake()
    {
        base.Awake();

        sprite = GetComponent<exSprite>();
    }
    #endregion

    #region Protected Method
    protected override void Fire()
    {
        IsFlying = true;
        // Must run before the move target is computed, so distance.x carries the sign for
        // FlyingDirection.
        RefreshFlyingDirection();

        if (fadeOut) {
            // Tweens a value from 1 to 0 and passes it to UpdateSpriteAlpha, so the sprite becomes
            // fully transparent as the move ends.
            iTween.ValueTo(gameObject ,iTween.Hash("from", 1, 
                                                    "to",   0, 
                                                    "time", time,
                                                    "easetype", iTween.EaseType.linear,
                                                    "onupdate", "UpdateSpriteAlpha"));
        }

        iTween.ScaleBy(gameObject, iTween.Hash("amount", new Vector3(scale, scale, 0f),
                                               "time", time,
                                               "easetype", iTween.EaseType.linear));
        // The fade, scale and move all use time, so they finish together; oncomplete calls Explode
        // by name.
        iTween.MoveTo (gameObject, iTween.Hash("x", ammoTransform.position.x + distance.x,
                                               "y", ammoTransform.position.y + distance.y,
                                               "time", time,
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", "Explode"));
    }

    void UpdateSpriteAlpha(float value)
    {
        sprite.color = new Color (1f, 1f, 1f, value);
    }

    protected override void Explode()
    {
        IsFlying = false;
        // Stops any tweens still running before the object is destroyed.
        iTween.Stop (gameObject);
        Destroy(gameObject);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // Unlike the base class, the Unit is looked up on the collider's own object and not on its
        // attached Rigidbody.
        var tempUnit = other.GetComponent<Unit> ();

        if (tempUnit != null) {
            var originalHP = tempUnit.Hp;   
            var damageDealt = tempUnit.Hp;
            base.OnTriggerEnter (other);

            if (damageTideOut) {
                // Example: HP 40 dropping to -5 counts 40, so power 100 becomes 60.
                damageDealt = (originalHP - Mathf.Max(tempUnit.Hp, 0f));
                AttackPower = AttackPower - damageDealt;
            }
        }
    }
    #endregion
}
