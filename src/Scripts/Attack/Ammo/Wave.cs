/*
 * Draws a wave as a chain of animated sprite segments recycled from a fixed pool of clones, with
 * clip frame events setting the pace. A "NextWave" event plays the next segment one step ahead,
 * and a "MoveWave" event shifts the wave by moveOffsetX. Fire places the wave at the smallest x
 * among the hero and all enemies and starts the first segment. Each unit is hit once, damage is
 * capped by its hp and comes out of attack power, and collision turns off at zero. Once the wave
 * has moved abs(distance.x) past its start, Explode destroys the clones and the root object.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Wave : Ammo
{
    #region attribute

    [SerializeField]
    private tk2dAnimatedSprite orgSprite;
    /// <summary>
    /// Each clone is dequeued and re-enqueued in the same call, so the queue always holds all
    /// spriteQueueSize clones and hands them out oldest first.
    /// </summary>
    [SerializeField]
    private Queue<tk2dAnimatedSprite> spriteQueue;

    [SerializeField]
    private float speed = 1;
    [SerializeField]
    private float offset = 0f;
    [SerializeField]
    private float fadeInDuration = 0f;
    [SerializeField]
    private float fadeOutDuration = 0f;

    [SerializeField]
    private float moveOffsetX = 1f;
    [SerializeField]
    private int spriteQueueSize = 3;

    #endregion
    private const String NEXT_WAVE = "NextWave";
    private const String MOVE_WAVE = "MoveWave";
    private const String FADE_IN = "fadeIn";
    private const String FADE_OUT = "fadeOut";

    private List<Unit> targets;
    private float maxAttackPower;
    /// <summary>
    /// The x where the wave started, used to measure how far it has travelled.
    /// </summary>
    private float startX;

    #region method

    protected override void Awake()
    {
        base.Awake();

        targets = new List<Unit>();
        spriteQueue = new Queue<tk2dAnimatedSprite>();

        if (orgSprite == null)
        {
            orgSprite = GetComponentInChildren<tk2dAnimatedSprite>();
        }

        for (int i = 0; i < spriteQueueSize; i++)
        {
            // Clones are made without a parent, so destroying this object's root does not remove
            // them, and Explode destroys them itself.
            tk2dAnimatedSprite sprite = ((GameObject)Instantiate(orgSprite.gameObject)).GetComponent<tk2dAnimatedSprite>();
            sprite.gameObject.name = "cloneWave" + i;

            // The clones' frame events and clip ends call back into this component.
            sprite.animationEventDelegate = AnimationEventDelegate;
            sprite.animationCompleteDelegate = CompleteAniamtion;
            sprite.playAutomatically = false;
            // Each clone stays hidden and stopped until NextWave plays it.
            sprite.renderer.enabled = false;

            spriteQueue.Enqueue(sprite);
        }

        ActivateCollision(false);
    }

    protected override void Fire()
    {
        Debug.Log("Fire");
        IsFlying = true;
        maxAttackPower = AttackPower;

        UnitManager unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();

        System.Collections.Generic.Dictionary<string, Character> enemyDict = unitManager.UnitCounter.EnemySpawnList;

        // Starts at the hero's x; any enemy further left moves it to that enemy.
        float xPos = unitManager.SummonedHero.UnitTransform.position.x;

        foreach (string subKey in enemyDict.Keys)
        {
            Character enemy = enemyDict[subKey];
            xPos = Mathf.Min(enemy.UnitTransform.position.x, xPos);
        }

        // Only x changes; y and z are kept.
        ammoTransform.position = new Vector3(xPos + offset, ammoTransform.position.y, ammoTransform.position.z);
        startX = ammoTransform.position.x;

        RefreshFlyingDirection();

        ActivateCollision(true);
        NextWave();
    }

    public void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        // Event names are compared case-insensitively, so "nextwave" also triggers.
        if (frame.eventInfo.ToUpper() == NEXT_WAVE.ToUpper())
        {
            NextWave();
        }
        else if (frame.eventInfo.ToUpper() == MOVE_WAVE.ToUpper())
        {
            MoveWave();
        }
    }

    public void NextWave()
    {
        // Travel is measured as x minus startX, so only movement toward larger x counts toward
        // abs(distance.x). For example, with startX 100, distance.x 500 and moveOffsetX 50, x
        // reaches 600 after ten MoveWave events, and the next NextWave explodes.
        if (ammoTransform.position.x - startX < Mathf.Abs(distance.x))
        {
            tk2dAnimatedSprite sprite = spriteQueue.Dequeue();

            // The new segment is placed one step ahead of the wave.
            sprite.transform.position = new Vector3(ammoTransform.position.x + moveOffsetX, ammoTransform.position.y, ammoTransform.position.z);
            sprite.renderer.enabled = true;
            sprite.Play();
            // The tint follows remaining power: power/max * 0.8 + 0.2, from 1.0 at full power down
            // to 0.2 at none.
            sprite.color = new Color(1, 1, 1, AttackPower / maxAttackPower * 0.8f + 0.2f);

            spriteQueue.Enqueue(sprite);
        }
        else
        {
            Explode();
        }
    }

    public void MoveWave()
    {
        ammoTransform.position = new Vector3(ammoTransform.position.x + moveOffsetX, ammoTransform.position.y, ammoTransform.position.z);
    }

    public void CompleteAniamtion(tk2dAnimatedSprite sprite, int clipId)
    {
        // Hides a clone once its clip finishes; it stays in the queue for reuse.
        sprite.renderer.enabled = false;
    }

    private void SpriteExplode(GameObject sender)
    {
        UnityEngine.Object.Destroy(sender);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        Debug.Log("Wave OnTriggerEnter - " + AttackPower);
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

                // Damage never exceeds the target's remaining hp.
                float damage = Mathf.Min(AttackPower, target.Hp);
                target.DealDamage(damage, CriticalRate, KnockbackDistance);

                AttackPower = AttackPower - damage;
                // At zero power only collision stops; segments keep coming until travel ends.
                if (AttackPower <= 0)
                {
                    ActivateCollision(false);
                }
            }
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
		
        // The queue holds every clone, so this removes them all.
        while (spriteQueue.Count > 0)
        {
            Destroy(spriteQueue.Dequeue().gameObject);
        }
		
        Destroy(transform.root.gameObject);
    }

    private void ActivateCollision(bool activate)
    {
        collider.enabled = activate;
    }

    #endregion
}
