/*
 * Loads special attack definitions from an XML asset and applies them to heroes and actions; owner
 * and unlock-level lookups filter again on each call. For an action, SetupConfig chooses damage
 * and critical keys from the action's class and reads them from one level entry. It then attaches
 * buff data and, for special attacks, copies extra raw settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SpecialAttackConfiguration: Configuration
{
    public TextAsset spAttacklDefinitionXMLName;

    /// <summary>
    /// Each array is indexed by the AttackType value (Melee 0, Range 1, Power 2), so the order of
    /// the entries must follow that enum.
    /// </summary>
    public readonly string[] KEY_ATTACK_DAMAGE = { "attackDamage","rangeAtkDamage","powerAtkDamage" };
    public readonly string[] KEY_ATTACK_HIT_COUNT = { "attackHitCount","rangeHitCount","powerHitCount" };
    public readonly string[] KEY_ATTACK_CRITICAL = { "attackCritical","rangeAtkCritical","powerAtkCritical" };

    public readonly string[] KEY_SPECIAL_ATTACK_KEY = { "summonPool","summonHpLimit","chance","summonAmountLimit"};

    public readonly string KEY_DURATION_KEY = "duration";
	
	enum AttackType{
		Melee,
		Range,
		Power
	}

    private const string KEY_OWNER = "owner";
    private const string KEY_UNLOCK_LEVEL = "unlockLevel";
    private const string KEY_SP_OWNER = "owner";

    public SpecialAttackConfiguration()
    {

    }

    void Awake()
    {
        configType = ConfigType.SpecialAttack;
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {

        DefinitionXMLName = spAttacklDefinitionXMLName;
        base.ParseDefinitions();
        DefinitionsLoaded = true;
    }

    public List<Definition> GetHeroSPList(string heroKey)
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }
        Dictionary<string, string> externalKeyMap = new Dictionary<string, string>();
        externalKeyMap.Add(KEY_SP_OWNER, heroKey);
        ArrayList spList = this.filterByAttributeMap(externalKeyMap);

        return Extensions.ArrayToList<Definition>(spList); 
    }

    /// <summary>
    /// Appends one definition per key in spKey, looked up by internal key, to the given hero's
    /// SpDef and returns that same hero. unitDef is not read.
    /// </summary>
    public Hero SetupConfig(Definition unitDef, Hero paramHero, List<string> spKey)
    {
        Hero retunHero = paramHero;
      
        for (int i = 0; i < spKey.Count; i++)
        {
          retunHero.SpDef.Add(this.GetDefinitionByInternalKey(spKey[i]));
        }
        return retunHero;
    }


    public Action SetupConfig(Definition spDef, Action action, int level)
    {
        // level is 1-based: level 1 reads LevelArray[0].
        ObjectLevelDefinition levelAttr = (ObjectLevelDefinition)spDef.LevelArray[level - 1];
        AttackType attackType = AttackType.Melee;
        // RangedAttack uses the range keys and PowerAttack or SpecialAttack uses the power keys;
        // any other action keeps the melee keys. For example, a RangedAttack reads
        // "rangeAtkDamage".
        if (action is RangedAttack)
        {
            attackType = AttackType.Range;
        }
        else if (action is PowerAttack || action is  SpecialAttack)
        {
            attackType = AttackType.Power;
        }


        // Invariant culture makes "1.5" parse the same under any device locale. float.Parse throws
        // on a null or non-numeric value, so the damage key must be present.
        action.Power = float.Parse(levelAttr.GetAttributeValue(KEY_ATTACK_DAMAGE[(int)attackType]), CultureInfo.InvariantCulture);
        // Critical rate is optional; without the key the action keeps its current value.
        if (levelAttr.HasAttribute(KEY_ATTACK_CRITICAL[(int)attackType]))
        {
            action.CriticalRate = float.Parse(levelAttr.GetAttributeValue(KEY_ATTACK_CRITICAL[(int)attackType]), CultureInfo.InvariantCulture);
        }


        // This is null when the definition has no buff child.
        action.BuffDataList = RetrieveSPBuffData(spDef, levelAttr);
        if (action is SpecialAttack)
        {
            Dictionary<string, string> specialKeys = new Dictionary<string, string>();
            // Only keys present on the level entry are copied, as unparsed strings, so a missing
            // chance key is simply absent from SpecialKeyConfig.
            foreach (string specialKey in KEY_SPECIAL_ATTACK_KEY)
            {
                if (levelAttr.HasAttribute(specialKey))
                {
                    specialKeys.Add(specialKey, levelAttr.GetAttributeValue(specialKey));
                }
            }
            ((SpecialAttack)action).SpecialKeyConfig = specialKeys;
        }

        return action;
    }

    public ArrayList GetSpUnitListByUnlockLevel(string owner, int unlockLevel)
    {
        if (!DefinitionsLoaded)
        {
            LoadDefinitions();
        }

        Dictionary<string, string> externalKeyMap = new Dictionary<string, string>();
        externalKeyMap.Add(KEY_OWNER, owner);
        externalKeyMap.Add(KEY_UNLOCK_LEVEL, unlockLevel.ToString());
        return this.filterByAttributeMap(externalKeyMap);
    }

    /// <summary>
    /// Builds at most one BuffData from the "buff" child and returns it in a one-element list, or
    /// returns null when that child is absent. Duration, chance and value come from the level entry
    /// when it has them and otherwise from the buff child. For example, a level duration of "3"
    /// over a buff duration of "5" gives length 3. A value missing from both makes float.Parse
    /// throw.
    /// </summary>
    private List<BuffData> RetrieveSPBuffData(Definition spDef, ObjectLevelDefinition levelDef)
    {
        if (spDef.ChildObjectMap != null && spDef.ChildObjectMap.ContainsKey("buff"))
        {
            List<BuffData> list = new List<BuffData>();
            Definition def = (Definition)spDef.ChildObjectMap["buff"];
            BuffData buffData = new BuffData();
            buffData.id = def.GetAttributeValue("id");
            buffData.visualEffectName = def.GetAttributeValue("visualEffectName");
            // The anchor defaults to "Top" when the buff child omits it.
            buffData.visualEffectAnchor = def.AttributeMap.ContainsKey("visualEffectAnchor") ? def.GetAttributeValue("visualEffectAnchor") : "Top";
            buffData.name = def.GetAttributeValue("name");
            if (levelDef.GetAttributeValue("duration") != null)
            {
                buffData.length = float.Parse(levelDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);
            }
            else
            {
                buffData.length = float.Parse(def.GetAttributeValue("duration"), CultureInfo.InvariantCulture);
            }
            if (levelDef.GetAttributeValue("chance") != null)
            {
                buffData.chance = float.Parse(levelDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);
            }
            else
            {
                buffData.chance = float.Parse(def.GetAttributeValue("chance"), CultureInfo.InvariantCulture);
            }
            if (levelDef.GetAttributeValue("value") != null)
            {
                buffData.value = float.Parse(levelDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);
            }
            else
            {
                buffData.value = float.Parse(def.GetAttributeValue("value"), CultureInfo.InvariantCulture);
            }
            list.Add(buffData);
            return list;
        }
        else
        {
            return null;
        }
    }
}
