/*
 * A rock that rolls left to right across one floor and hits each unit it touches once; when
 * decline is set, the damage it deals comes out of its attack power. Fire picks the floor and
 * starts the roll, and each finished roll calls NextFloor. With antigravity, NextFloor restarts
 * the roll one floor index higher while floors and power remain. Explode plays the end animation,
 * and Update removes the root object once the "Destroyed" animation completes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Rock : Ammo
{
    #region attribute

    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private float rockSize = 100f;
    [SerializeField]
    private bool antigravity = false;
    [SerializeField]
    private float repulseChance = 0.5f;

    [SerializeField]
    private SkeletonAnimation skeletonAnimation;
    [SerializeField]
    private string endAnimationName;

    [SerializeField]
    bool decline = true;
    [SerializeField]
    bool searchFrontEnemy = true;

    [SerializeField]
    bool repulseEnemy = false;

    /// <summary>
    /// Both are set in Fire and drive the climb in NextFloor.
    /// </summary>
    private int currentFloor = 0;
    private int numOfFloor = 1;

    /// <summary>
    /// Units already hit; later triggers from a unit in this list are ignored.
    /// </summary>
    private List<Unit> targets;
    private float maxAttackPower;

    private UnitManager unitManager;
    private EnvManager envManager;

    private readonly String[] KEY_SPECIAL_ATTACK_KEY = new String[]{"chance"};

    #endregion

    #region method

    protected override void Awake()
    {
        base.Awake();
        targets = new List<Unit>();
        // Collision stays off until Fire has placed the rock, so nothing is hit at its spawn
        // point.
        ActivateCollision(false);
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
    }

    protected override void Fire()
    {
        // A "chance" entry in SpecialKeyConfig overrides repulseChance. It is parsed with the
        // invariant culture, so "0.3" reads the same under any locale; without the entry the
        // serialized value stays.
        if (repulseEnemy && SpecialKeyConfig.ContainsKey(KEY_SPECIAL_ATTACK_KEY[0]))
        {
            repulseChance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]], System.Globalization.CultureInfo.InvariantCulture);
        }
		
        IsFlying = true;
        maxAttackPower = AttackPower;

        GameObject gameCore = GameObject.Find("GameCore");
        unitManager = gameCore.GetComponent<UnitManager>();
        envManager = gameCore.GetComponent<EnvManager>();

        Dictionary<String, Character> enemyDict = unitManager.UnitCounter.EnemySpawnList;
        // The height starts at the summoned hero's y. With searchFrontEnemy, any lower enemy
        // replaces it, so the rock rolls on the floor of the lowest unit. For example, a hero at
        // 400 with enemies at 250 and 600 gives 250.
        float yPos = unitManager.SummonedHero.UnitTransform.position.y;

        if (searchFrontEnemy)
        {
            foreach (String subKey in enemyDict.Keys)
            {
                Character enemy = enemyDict[subKey];
                yPos = Mathf.Min(enemy.UnitTransform.position.y, yPos);
            }
        }

        currentFloor = envManager.GetFloorNumberFromPositionY(yPos);
        numOfFloor = envManager.NumberOfFloor;

        // The roll covers a fixed 1120 units, starting at x -560, so the tween ends at x 560.
        distance.x = 1120f;
        distance.y = 0;

        RefreshFlyingDirection();
        // The rock's centre sits half of rockSize above the floor's background y.
        ammoTransform.position = new Vector3(-distance.x / 2, envManager.GetStageBGPositionY(currentFloor) + rockSize / 2, 0);

        // Collision is enabled only after the rock has been moved to its start point.
        ActivateCollision(true);
        iTween.MoveTo(gameObject,
            iTween.Hash("x", ammoTransform.position.x + distance.x,
            "speed", speed, "easetype", iTween.EaseType.linear,
            "oncomplete", "NextFloor"));
    }

    /// <summary>
    /// Forwarding stay events lets a unit already inside the trigger be processed, and the targets
    /// list still keeps it to one hit.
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
                    // A quarter of the box size in each direction keeps the random effect position
                    // within the middle half of the body collider.
                    Vector2 boxRangeWithHalfMultiplier = new Vector2(boxCollider.size.x / 4, boxCollider.size.y / 4);

                    Vector2 randomPosition = new Vector2(UnityEngine.Random.Range(-boxRangeWithHalfMultiplier.x, boxRangeWithHalfMultiplier.x),
                                                        UnityEngine.Random.Range(-boxRangeWithHalfMultiplier.y, boxRangeWithHalfMultiplier.y));
						
						
                    Transform parent = target.transform.parent;
                    Vector2 boxColliderPosition = boxCollider.transform.localPosition;
                    Vector2 center = boxCollider.center;
                    // The centre is the collider transform's local position plus its centre
                    // offset, turned into world space through the target's parent transform. The
                    // effect's z is fixed at -100.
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

                float random = UnityEngine.Random.Range(0f, 1f);

                // Repulse is rolled on each hit before damage, so it uses the power left before
                // this hit, and only Character targets can be repulsed.
                if (repulseEnemy && target is Character && random <= repulseChance)
                {
                    ((Character)target).DoRepulse(AttackPower, KnockbackDistance);
                }

                // Damage never exceeds the target's remaining hp. For example, power 100 against a
                // unit with 30 hp deals 30 and leaves 70. A next unit with 80 hp then takes 70,
                // power reaches 0, collision switches off and the rock explodes.
                float damage = Mathf.Min(AttackPower, target.Hp);
                target.DealDamage(damage, CriticalRate, KnockbackDistance);

                if (decline)
                {
                    AttackPower = AttackPower - damage;
                    if (AttackPower <= 0)
                    {
                        ActivateCollision(false);
                        Explode();
                    }
                }
            }
        }
    }

    void Update()
    {
        // Removal after the end animation happens only when the playing animation is named
        // "Destroyed" and has completed.
        if (skeletonAnimation && skeletonAnimation.state.IsComplete() 
            && skeletonAnimation.animationName == "Destroyed")
        {
            //handle after animation here
            DestroyRock();
        }
    }

    protected void DestroyRock()
    {
        // Destroys the whole hierarchy from the root, not just this object.
        Destroy(transform.root.gameObject);
    }

    protected void NextFloor()
    {
        // For example, starting on floor 0 of 3 with antigravity and power left, the rock rolls
        // floors 0, 1 and 2, then explodes at the end of floor 2.
        if (antigravity && currentFloor < numOfFloor - 1 && AttackPower > 0)
        {
            currentFloor++;
            ammoTransform.position = new Vector3(-distance.x / 2, envManager.GetStageBGPositionY(currentFloor) + rockSize / 2, 0);
            iTween.MoveTo(gameObject,
                iTween.Hash("x", ammoTransform.position.x + distance.x,
                "speed", speed, "easetype", iTween.EaseType.linear,
                "oncomplete", "NextFloor"));
        }
        else
        {
            Explode();
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        // Stopping the tween keeps NextFloor from firing after an explosion caused by a hit.
        iTween.Stop(gameObject);

        // Without a skeleton or an end animation name the rock is removed at once. Otherwise the
        // end animation plays once without looping, and Update handles removal.
        if (skeletonAnimation && !String.IsNullOrEmpty(endAnimationName))
        {
            skeletonAnimation.animationName = endAnimationName;
            skeletonAnimation.useAnimationName = true;
            skeletonAnimation.loop = false;
            skeletonAnimation.state.SetAnimation(skeletonAnimation.animationName, false);
        }
        else
        {
            DestroyRock();
        }
    }

    private void ActivateCollision(bool activate)
    {
        // Disabling this object's collider stops its trigger events.
        collider.enabled = activate;
    }

    #endregion
}
