/*
 * Summons allied units instead of dealing damage. Fire reads the count from SpecialKeyConfig,
 * calls SummonArmy that many times and then destroys the root object. Each summon picks a random
 * unit key from the comma-separated pool and chooses the highest level whose maxLife is below the
 * hp limit. It spawns that unit near the bullet on the player's side, configures it, adds a summon
 * effect and adds any requireMP value to the player's MP.
 */
using UnityEngine;
using System;

public class SummoningBullet : Ammo
{
    #region attribute
    private const string DO_DAMAGE = "DoDamage";

    [SerializeField]
    private float range = 0f;

    [SerializeField]
    private GameObject summonEffect;
	
	private	string	summonPool;

    private UnitManager unitManager;

    private readonly String[] KEY_SPECIAL_ATTACK_KEY = new String[] { "summonPool", "summonHpLimit", "summonAmountLimit" };

    #endregion

    #region method

	protected override void Awake()
	{
		base.Awake();
        // The UnitManager is looked up once here and reused by every summon.
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
    }
	
    protected override void Fire()
    {
        IsFlying = true;
        // summonAmountLimit must parse as an int; with 0 nothing is summoned and the bullet is
        // still removed.
        int number = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[2]]);

        for (int i = 0; i < number; i++)
        {
            SummonArmy();
        }
        Explode();
    }

    protected override void Explode()
    {
        IsFlying = false;
        Destroy(transform.root.gameObject);
    }
    private void SummonArmy()
    {
        String poolString = SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]];
        Int32 hpLimit = int.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[1]]);

        String[] poolKeyArray = poolString.Split(',');
        // Keys are split exactly as written, so spaces around commas become part of a key.
        String rndKey = poolKeyArray[UnityEngine.Random.Range(0, poolKeyArray.Length)];

        Definition summonedDefinition = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(rndKey);
        
        // Walks LevelArray from its last entry back to its first. For example, take three levels
        // with maxLife 100, 200 and 300 and hpLimit 250: i 0 checks 300 and skips it, then i 1
        // picks index 1 and passes level number 2 to SetupConfig. If no level is below the limit,
        // the first entry is used when i reaches the end.
        for (int i = 0; i < summonedDefinition.LevelArray.Count; i++)
        {
            ObjectLevelDefinition levelUnit = (ObjectLevelDefinition)summonedDefinition.LevelArray[summonedDefinition.LevelArray.Count - i - 1];
            Int32 maxLife = int.Parse(levelUnit.GetAttributeValue("maxLife"));

            if (maxLife < hpLimit || i == (summonedDefinition.LevelArray.Count - 1))
            {
                Vector3 pos = unitManager.GetSpawnPositionOnTargetHeight(summonedDefinition, UnitOwner.Player, transform.position.y);

                // The height comes from the spawn position for the bullet's y, and x is scattered
                // up to range on either side of the bullet.
                pos.x = transform.position.x + UnityEngine.Random.Range(-range, range);
                GameObject spawnedUnit = unitManager.UnitSpawn(summonedDefinition, pos, UnitOwner.Player, false);

                Character unitData = spawnedUnit.GetComponentInChildren<Character>();
                unitData = Manager.ArmyUnitConfig.SetupConfig(summonedDefinition, unitData, summonedDefinition.LevelArray.Count - i);

                AddSummonEffect(unitData);

                if (summonedDefinition.AttributeMap.ContainsKey("requireMP"))
                {
                    MPGenerator.PlayerMP += Single.Parse((String)summonedDefinition.AttributeMap["requireMP"]);
                }
				
                // Only one unit is spawned per call.
                break;
            }
        }
    }
	
	private void AddSummonEffect(Character unit)
    {
        //get position from box collider
        BoxCollider boxCollider = unit.BodyCollider;
        Transform parent = unit.transform.parent;
        Vector2 boxColliderPosition = boxCollider.transform.localPosition;
        Vector2 center = boxCollider.center;
        Vector2 boxRange = boxCollider.size;
        center = new Vector2(boxColliderPosition.x + center.x, boxColliderPosition.y + center.y);
        center = parent.TransformPoint(center);

        // The effect's z is one less than the unit's z, capped at 1, so a unit at z 5 gives 1 and
        // a unit at -10 gives -11.
        Vector3 summonPosition = new Vector3(center.x, center.y, Mathf.Min(unit.UnitTransform.position.z - 1, 1));

        //getting pos based on collider
        Instantiate(summonEffect, summonPosition, Quaternion.identity);
    }

    #endregion
}
