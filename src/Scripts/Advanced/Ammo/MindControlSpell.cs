/*
 * Gathers non-player Characters that touch the spell's trigger while it is flying. On a DoDamage
 * animation event, it tries to convert them. Each enemy-type target with Hp above zero and no
 * higher than AttackPower passes a configured chance roll to be removed from play and replaced by
 * a player-owned unit drawn from a configured pool. If no conversion happens, every gathered
 * target takes an equal share of the configured HP limit as damage instead. When the animation
 * completes, the spell's root object is destroyed. The three config keys are read by position from
 * KEY_SPECIAL_ATTACK_KEY: pool, HP limit, then chance.
 */
using UnityEngine;
using System.Collections.Generic;

public class MindControlSpell : Ammo {
    
    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[]
    {
        "summonPool","summonHpLimit","chance"
    };
    private UnitManager unitManager;
    
    //audio , effect or attack's list
    [SerializeField]
    private UnityEngine.GameObject explosion;
   
    [SerializeField]
    private UnityEngine.GameObject summonEffect;
    
    [SerializeField]
    private tk2dAnimatedSprite defaultAnimation;
    
    // target list
    private List<Character> targets;
    
    private string summonPool;
    
    private Vector3 unitDeadPosition;
    
    private const string DO_DAMAGE = "DoDamage";
    
    public float speed = 10f;
    
    protected override void Awake()
    {
        base.Awake();

        this.unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();

        defaultAnimation.animationEventDelegate = AnimationEventDelegate;
        defaultAnimation.animationCompleteDelegate = CompleteAniamtion;
        
        targets = new List<Character> ();
    }
    
    public void AnimationEventDelegate(tk2dAnimatedSprite sprite,
                                       tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame,
                                       int frameNum)
    {
        if (frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
        {
            //find target item ,change side
            ChangeMind();
        }
    }
    
    public void CompleteAniamtion (tk2dAnimatedSprite sprite, int clipId)
    {
        Explode();
    }
    
    protected override void Fire()
    {
        IsFlying = true;
        
        RefreshFlyingDirection();
    }
    
    protected override void OnTriggerEnter(Collider other)
    {
        // Targets are gathered only while IsFlying is true; Fire sets that flag and Explode clears
        // it.
        if (IsFlying == true && other.attachedRigidbody != null)
        {			
            Character target = other.attachedRigidbody.GetComponent<Character> ();
            
            if (target != null && target.UnitOwner != UnitOwner.Player && !targets.Contains (target))
            {
                targets.Add (target);
            }
        }
    }

    private void ChangeMind()
    {
        Character selectTarget = null;
        
        float chance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[2]], System.Globalization.CultureInfo.InvariantCulture);
        
        float rate = 0;
        
        List<float> rateList = new List<float>();
        
        // All rolls are drawn before any target is checked, one per target, so rateList[i] belongs
        // to targets[i].
        for (int i = 0 ;i < targets.Count ; i++)
        {
			rate = Random.Range(0 , 1f);
            rateList.Add(rate);
        }
        
        bool converted = false;
        
        for (int i = 0 ;i < targets.Count ; i++)
        {
            // Several targets can convert in one pass, and each success calls SummonArmy. Each
            // DestroyEnemy overwrites unitDeadPosition just before its SummonArmy runs, so each
            // summon appears at its own victim's x.
            if (targets[i].Hp > 0 && targets[i].Hp <= AttackPower
                && targets[i].UnitType == UnitType.EnemyUnit)
            {
                selectTarget = targets[i];
				
                if(chance >= rateList[i])
                {
                    DestroyEnemy(selectTarget);
                    SummonArmy();
                    converted = true;
                }
            }
        }
        
        if (converted == false)
        {
            int summonHpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
			
			foreach (Character target in targets)
			{
				// This is integer division: a limit of 100 split among 3 targets deals 33 to each.
				// With no targets, the loop body never runs, so the division is never reached.
				target.DealDamage(summonHpLimit / targets.Count);
			}
        }
    }
    
    protected override void Explode()
    {
        IsFlying = false;
        
        // The root object is destroyed rather than only this object, so the whole hierarchy the
        // spell sits in is removed.
        Destroy(transform.root.gameObject);
    }


    private void DestroyEnemy(Character target)
    {
        // Remove items
        Vector3 position = target.transform.parent.transform.position;
        unitDeadPosition = position;
        position.y = 20000;
        target.transform.parent.transform.position = position;
        target.ItemList.Clear();
        target.BasicItemDict.Clear();
        
        target.DealDamage(target.Hp);// disappear
    }

    private void SummonArmy()
    {
        string summonPool = SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]];
        int summonHpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);
        string[] possibleArmy = summonPool.Split(',');
        // summonPool is a comma-separated list of internal keys, and one is picked at random:
        // "a,b" gives two equally likely candidates.
        string soldierKey = possibleArmy[Random.Range(0, possibleArmy.Length)];
        
        Definition unitDefinition = Manager.ArmyUnitConfig
            .GetDefinitionByInternalKey(soldierKey);
        
        // Levels are scanned from the last LevelArray entry down. The first level whose maxLife is
        // below summonHpLimit is spawned; if none qualifies, the first entry is spawned anyway.
        // Example: with three levels, i = 1 reads index 1, and SetupConfig receives 3 - 1 = 2,
        // which is the index plus one.
        for (int i = 0; i < unitDefinition.LevelArray.Count; i++)
        {
            ObjectLevelDefinition objectDefinition =
                (ObjectLevelDefinition)unitDefinition.LevelArray[
                    unitDefinition.LevelArray.Count - i - 1];
            
            int hp = int.Parse(objectDefinition.GetAttributeValue("maxLife"));
            
            if (hp < summonHpLimit || i == unitDefinition.LevelArray.Count - 1)
            {
                Vector3 spawnPosition = unitManager.GetNextSpawnPosition (
                    unitDefinition, UnitOwner.Player);
                
                GameObject unitObject = unitManager.UnitSpawn (
                    unitDefinition, spawnPosition, UnitOwner.Player, false);
                                
                Character unit = unitObject.GetComponentInChildren <Character> ();
                unit = Manager.ArmyUnitConfig.SetupConfig (unitDefinition, unit,
					unitDefinition.LevelArray.Count - i);
                
                // Only x comes from the converted enemy; y and z stay at the position
                // GetNextSpawnPosition returned.
                unitObject.transform.position = new Vector3(unitDeadPosition.x ,
                                                              unitObject.transform.position.y,
                                                              unitObject.transform.position.z);                
                AddSummonEffect(unit);
                
                if (unitDefinition.AttributeMap.ContainsKey("requireMP")) {
                    // When the definition has requireMP, that amount is added to PlayerMP.
                    MPGenerator.PlayerMP += float.Parse((string) unitDefinition.AttributeMap["requireMP"]);
                }
                break;
            }
        }
    }
    
    private void AddSummonEffect (Character unit)
    {
        BoxCollider bodyCollider = unit.BodyCollider;
        
        Transform parentTransform = unit.transform.parent;
        Vector2 localPosition = bodyCollider.transform.localPosition;
        Vector2 center = bodyCollider.center;
        Vector2 boxSize = bodyCollider.size;
        
        // The effect is placed at the bottom middle of the body box: the box center's y minus half
        // the box height, in the parent's space. Its z is one less than the unit's z, capped at 1.
        center = new Vector2(localPosition.x + center.x,
                             localPosition.y + center.y - boxSize.y / 2);
        
        center = parentTransform.TransformPoint(center);
        
        Vector3 spawn = new Vector3(center.x, center.y, Mathf.Min(
                                        unit.UnitTransform.position.z - 1, 1));
        
        Instantiate(summonEffect, spawn, Quaternion.identity);
    }

}
