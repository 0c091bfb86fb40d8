/*
 * A tide that sweeps along distance, hitting each unit once and growing fainter as its attack
 * power is used up. Fire places it at the smallest x among the hero's shifted position and all
 * enemies, fades it in through UpdateAlpha and starts the move whose end calls Explode. Each hit
 * deals at most the target's hp and subtracts that from attack power, then resets alpha from the
 * power left. At zero power collision stops, but the tide keeps moving.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tide : Ammo
{
    #region attribute

    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private float offset = 0f;
    [SerializeField]
    private float fadeInDuration = 0f;
    [SerializeField]
    private float fadeOutDuration = 0f;

    [SerializeField]
    private SkeletonComponent sprite;

    private List<Unit> targets;
    /// <summary>
    /// Attack power at Fire, used as the reference for the alpha ratio.
    /// </summary>
    private float maxAttackPower;

    #endregion

    #region method

    protected override void Awake()
    {
        base.Awake();
        targets = new List<Unit>();
        ActivateCollision(false);

        // This runs before the GetComponent lookup below, so it uses the sprite assigned in the
        // inspector, or a subclass override.
        UpdateAlpha(0);

        // Replaces the serialized reference with this object's own SkeletonComponent, which is
        // null if there is none.
        sprite = GetComponent<SkeletonComponent>();
    }

    protected override void Fire()
    {
        IsFlying = true;
        maxAttackPower = AttackPower;

        UnitManager unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();

        System.Collections.Generic.Dictionary<string, Character> enemyDict = unitManager.UnitCounter.EnemySpawnList;

        // The start is one screen width left of the hero, and any enemy further left moves it to
        // that enemy's x; offset is added afterwards. For example, hero x 800 with screen width
        // 1024 gives -224, and an enemy at -400 makes it -400.
        float xPos = unitManager.SummonedHero.UnitTransform.position.x - UnityEngine.Camera.main.GetScreenWidth();

        foreach (string subKey in enemyDict.Keys)
        {
            Character enemy = enemyDict[subKey];
            xPos = Mathf.Min(enemy.UnitTransform.position.x, xPos);
        }

        ammoTransform.position = new Vector3(xPos + offset, 160, -10);

        RefreshFlyingDirection();

        if (fadeInDuration > 0 && sprite != null)
        {
            // The value tween drives UpdateAlpha from 0 to 1, and its oncomplete enables
            // collision, so nothing is hit while the tide fades in.
            iTween.ValueTo(gameObject,
            iTween.Hash("from", 0,
            "to", 1,
            "time", fadeInDuration,
            "easetype", iTween.EaseType.linear,
            "onupdate", "UpdateAlpha",
            "oncomplete", "ActivateCollision",
            "oncompleteparams", true));
        }
        else
        {
            ActivateCollision(true);
            UpdateAlpha(1);
        }

        iTween.MoveTo(gameObject,
            iTween.Hash("x", ammoTransform.position.x + distance.x,
            "y", ammoTransform.position.y + distance.y,
            "speed", speed, "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }

    /// <summary>
    /// A unit already inside the trigger is processed too, while the targets list keeps it to one
    /// hit.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (IsFlying && other.attachedRigidbody != null)
        {

            Unit target = other.attachedRigidbody.GetComponent<Unit>();
            if (target != null && !targets.Contains(target))
            {
                targets.Add(target);

                if (hitEffects != null && hitEffects.Length > 0)
                {
                    GameObject effect = hitEffects[UnityEngine.Random.Range(0, hitEffects.Length)];

                    BoxCollider boxCollider = target.BodyCollider;
                    Vector2 boxRangeWithHalfMultiplier = new Vector2(boxCollider.size.x / 4, boxCollider.size.y / 4);

                    Vector2 randomPosition = new Vector2(UnityEngine.Random.Range(-boxRangeWithHalfMultiplier.x, boxRangeWithHalfMultiplier.x),
                                                        UnityEngine.Random.Range(-boxRangeWithHalfMultiplier.y, boxRangeWithHalfMultiplier.y));
						
						
                    Transform parent = target.transform.parent;
                    Vector2 boxColliderPosition = boxCollider.transform.localPosition;
                    Vector2 center = boxCollider.center;
                    center = new Vector2(boxColliderPosition.x + center.x, boxColliderPosition.y + center.y);
                    center = parent.TransformPoint(center);

                    Vector3 spawnPosition = new Vector3(center.x + randomPosition.x, center.y + randomPosition.y, -100f);

                    //getting pos based on collider
                    Instantiate(effect, spawnPosition, Quaternion.identity);
                }

                if (BuffDataList != null)
                {
                    foreach (BuffData buffData in BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, target);
                    }
                }

                // Damage is capped by the target's hp, so power 100 against a unit with 40 hp
                // leaves 60.
                float damage = Mathf.Min(AttackPower, target.Hp);
                target.DealDamage(damage, CriticalRate, KnockbackDistance);

                AttackPower = AttackPower - damage;
                // At zero power only collision stops; the move still runs to Explode.
                if (AttackPower <= 0)
                {
                    ActivateCollision(false);
                }

                // Alpha is power/max * 0.8 + 0.2, so full power shows 1.0, half shows 0.6 and none
                // shows 0.2, never fully invisible.
                if (fadeOutDuration > 0 && sprite != null)
                {
                    // A running alpha tween is stopped first, so two tweens never drive
                    // UpdateAlpha at once.
                    if (iTween.Count(gameObject, "value") > 0)
                    {
                        iTween.Stop(gameObject, "value");
                    }

                    iTween.ValueTo(gameObject,
                    iTween.Hash("from", sprite.skeleton.A,
                    "to", AttackPower / maxAttackPower * 0.8f + 0.2f,
                    "time", fadeOutDuration,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", "UpdateAlpha"));

                    Debug.Log(AttackPower + ", " + maxAttackPower);
                }
                else
                {
                    UpdateAlpha(AttackPower / maxAttackPower * 0.8f + 0.2f);
                }
            }
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        // Destroys the whole hierarchy from the root.
        Destroy(transform.root.gameObject);
    }

    private void ActivateCollision(bool activate)
    {
        collider.enabled = activate;
    }

    /// <summary>
    /// Virtual so a subclass can fade other renderers; does nothing without a sprite.
    /// </summary>
    protected virtual void UpdateAlpha(float value)
    {
        if (sprite != null)
        {
            sprite.skeleton.A = value;
        }
    }

    #endregion
}
