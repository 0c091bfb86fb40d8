/*
 * Drives an upgrade button for allied units, heroes and special skills, deriving health and attack
 * display values and an attack icon from the inherited def, config, purType, currentLevel and
 * isLocked. SetupButton runs once per configuration; it hides the shadow for some keys, relabels
 * the slot-limit purchases and toggles the limit icon. RefreshButton recalculates the enable
 * flags, texts and icon on each call, and the public properties expose them. ClickUpgrade lets the
 * base class do the upgrade, then gives hero keys the skin of their level and reinitializes the
 * animation.
 */
using UnityEngine;

public class UpgradeAlliesButton : UpgradeButton
{
    [SerializeField]
    private UISprite limitIcon;

    /// <summary>
    /// Output of RefreshButton. The flags are reset on every refresh, but the texts keep their
    /// previous value wherever no branch assigns one.
    /// </summary>
    private bool healthEnable;
    private string healthText;
    private bool atkEnable;
    private string atkText;
    private string atkIconName;
    private bool defEnable;
    private bool healEnable;

    /// <summary>
    /// Cached once found. RefreshButton searches for it only while it is still null.
    /// </summary>
    Character character;

    [SerializeField]
    private UISprite shadow;

    public Character Character
    {
        get { return character; }
        set { character = value; }
    }

    public bool HealthEnable
    {
        get { return healthEnable; }
        set { healthEnable = value; }
    }

    public string HealthText
    {
        get { return healthText; }
        set { healthText = value; }
    }

    public bool AtkEnable
    {
        get { return atkEnable; }
        set { atkEnable = value; }
    }

    public string AtkText
    {
        get { return atkText; }
        set { atkText = value; }
    }

    public bool DefEnable
    {
        get { return defEnable; }
        set { defEnable = value; }
    }

    public bool HealEnable
    {
        get { return healEnable; }
        set { healEnable = value; }
    }

    public string AtkIconName
    {
        get { return atkIconName; }
        set { atkIconName = value; }
    }

    public override void SetupButton(UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
    {
        base.SetupButton(buttonOwner, type, config, def, currentLevel);

        // Substring matches, so any key containing these fragments loses its shadow. Nothing here
        // turns the shadow back on.
        if (def.Key.Contains("D01") || def.Key.Contains("D02") || def.Key.Contains("PortalA"))
        {
            shadow.enabled = false;
        }
        
        if(purType == PurchaseType.Support || purType == PurchaseType.Base)
        {
            // Only these two exact keys, and only for Support or Base purchases, show the
            // localized buy text instead of the base label.
            if (def.Key == "SPSlotLimit" || def.Key == "summonSlotLimit")
            {
                buttonLabel = Localization.instance.Get("txt_Buy");
            }
        }

        // The limit icon shows only when the attribute exists and its string value is exactly "1".
        // A missing limitIcon reference is skipped in both branches.
        if (def.AttributeMap.Contains("limitedSummon") && (string)def.AttributeMap["limitedSummon"] == "1")
        {
            if (limitIcon != null)
                limitIcon.enabled = true;
        }
        else
        {
            if (limitIcon != null)
                limitIcon.enabled = false;
        }
    }

    public override void RefreshButton()
    {
        base.RefreshButton();
        // Clear the flags and restore the default icon first, so each branch switches on only what
        // it supports.
        healthEnable = false;
        atkEnable = false;

        atkIconName = "icon_ATK";

        if (character == null)
        {
            // GetComponentInChildren on the parent searches the parent and all of its descendants,
            // this button included, so a Character next to the button is found.
            character = gameObject.transform.parent.GetComponentInChildren<Character>();
        }

        if (character != null)
        {
            // Tints the character gray only when the parent sits at exactly local y 0. Other
            // positions leave the current tint unchanged, since nothing here resets it.
            if (gameObject.transform.parent.transform.localPosition.y == 0)
            {
                character.CharAnimation.skeleton.R = Color.gray.r;
                character.CharAnimation.skeleton.G = Color.gray.g;
                character.CharAnimation.skeleton.B = Color.gray.b;
            }
        }

        if (isLocked)
        {
            // Locked buttons show a single space for both texts, and both flags stay false from
            // the reset above.
            healthText = " ";
            atkText = " ";
        }
        else if (purType == PurchaseType.Unit || purType == PurchaseType.Base)
        {
            healthEnable = true;
            atkEnable = true;
            // A null lookup counts as absent, and the icon override applies whatever the level.
            if (def.AttributeMap["upgradeIcon"] != null)
            {
                Debug.Log("atkIcon upgradeIcon: " + def.GetAttributeValue("upgradeIcon"));
                atkIconName = def.GetAttributeValue("upgradeIcon");
            }

            // A currentLevel of -1 reads attributes from def itself instead of a level entry.
            if (currentLevel != -1)
            {
                ObjectLevelDefinition objDef = config.GetSpecificLevel(def.Key, currentLevel);
                string maxLifeText = objDef.GetAttributeValue("maxLife");
                // A level without maxLife hides health and shows "---".
                if (maxLifeText == null)
                {
                    healthEnable = false;
                    healthText = "---";
                }
                else
                {
                    healthText = maxLifeText;
                }
                // Precedence: the attribute named by upgradeAttribute, then attackDamage,
                // rangeAtkDamage and rangeHeal (which also switches to the heal icon). If none
                // exists, attack is hidden.
                if (def.AttributeMap["upgradeAttribute"] != null && objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    atkText = objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                }
                else if (objDef.GetAttributeValue("attackDamage") != null)
                {
                    atkText = objDef.GetAttributeValue("attackDamage");
                }
                else if (objDef.GetAttributeValue("rangeAtkDamage") != null)
                {
                    atkText = objDef.GetAttributeValue("rangeAtkDamage");
                }
                else if (objDef.GetAttributeValue("rangeHeal") != null)
                {
                    atkIconName = "icon_Heal";
                    atkText = objDef.GetAttributeValue("rangeHeal");
                }
                else
                {
                    atkEnable = false;
                }
            }
            else
            {
                // The def-level fallback differs from the level path: no upgradeAttribute or
                // rangeHeal, and it tries damage last.
                if (def.AttributeMap["maxLife"] != null)
                {
                    healthText = def.GetAttributeValue("maxLife");
                }
                else
                {
                    healthEnable = false;
                    healthText = "---";
                }
                if (def.AttributeMap["attackDamage"] != null)
                {
                    atkText = def.GetAttributeValue("attackDamage");
                }
                else if (def.AttributeMap["rangeAtkDamage"] != null)
                {
                    atkText = def.GetAttributeValue("rangeAtkDamage");
                }
                else if (def.AttributeMap["damage"] != null)
                {
                    atkText = def.GetAttributeValue("damage");
                }
                else
                {
                    atkEnable = false;
                }
            }
        }
        else if (purType == PurchaseType.Hero || purType == PurchaseType.AutoHero)
        {
            healthEnable = true;
            atkEnable = true;

            // Writes back to the inherited currentLevel, clamped to at least 1. For example, -1 or
            // 0 becomes 1, so a level entry is always looked up.
            currentLevel = Mathf.Max(currentLevel, 1);
            ObjectLevelDefinition objDef;
            if (currentLevel != -1)
            {
                objDef = config.GetSpecificLevel(def.Key, currentLevel);
            }
            else
            {
                objDef = config.GetSpecificLevel(def.Key, 1);
            }
            // Unlike the unit branch, there is no "---" fallback, so healthText takes whatever the
            // lookup returns.
            healthText = objDef.GetAttributeValue("maxLife");
            if (def.AttributeMap["upgradeAttribute"] != null && objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
            {
                atkText = objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
            }
            else
            {
                // Receives the clamped level and leaves atkText unchanged if no known damage
                // attribute matches.
                SetupAttackText(def, currentLevel);
            }
        }
        else if (purType == PurchaseType.SpecialSkill)
        {
            atkEnable = true;
            if (def.AttributeMap["upgradeIcon"] != null)
            {
                atkIconName = def.GetAttributeValue("upgradeIcon");
            }

            // Accumulates total damage, which is shown as text at the end of the branch.
            float atkDisplay = 0;

            if (currentLevel != -1)
            {
                ObjectLevelDefinition objDef = config.GetSpecificLevel(def.Key, currentLevel);

                if (def.AttributeMap["upgradeAttribute"] != null && objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    atkDisplay = float.Parse(objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]));
                }
                else
                {
                    // Each KEY_ATTACK_DAMAGE[i] from the level entry is multiplied by
                    // KEY_ATTACK_HIT_COUNT[i] from def, so the two arrays must line up. For
                    // example, damage 20 with 3 hits plus damage 5 with 2 hits gives 70.
                    // float.Parse throws if a value is null or not numeric.
                    for (int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                    {
                        if (objDef.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))
                        {
                            atkDisplay += float.Parse(objDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i])) *
                                     float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
                        }
                    }
                }
            }
            else
            {
                // With no current level, the level 1 entry serves only as a fallback source for
                // the upgradeAttribute value.
                ObjectLevelDefinition objDef = config.GetSpecificLevel(def.Key, 1);

                string storedDamageValue = null;
                if(def.AttributeMap["upgradeAttribute"] != null)
                {
                    // The attribute named by upgradeAttribute is taken from def first, then from
                    // the level 1 entry. If neither has it, the damage sum below is used.
                    if(def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] != null)
                    {
                        storedDamageValue = def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                    }
                    else if (objDef.HasAttribute((string)def.AttributeMap["upgradeAttribute"]))
                    {
                        storedDamageValue = objDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                    }
                }
                

                if (def.AttributeMap["upgradeAttribute"] != null && storedDamageValue != null)
                {
                    atkDisplay = float.Parse(storedDamageValue);
                }
                else
                {
                    // Same damage-times-hit-count sum, but both values are read from def.
                    for (int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                    {
                        if (def.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[i]] != null)
                        {
                            atkDisplay += float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i])) *
                                     float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
                        }
                    }
                }
            }
            
            // Float to text. A total of 70 becomes "70", and 0 is shown when nothing matched.
            atkText = atkDisplay.ToString();
        }
    }

    private void SetupAttackText(Definition def, int level)
    {
        // LevelArray is zero-based, so level 1 reads index 0. The Max guard maps level 0 or less
        // to index 0 as well.
        ObjectLevelDefinition objDef = (ObjectLevelDefinition)def.LevelArray[Mathf.Max(level - 1, 0)];
        // Special attack configurations always show the summed damage times hit count, even when
        // the sum is 0. Other configurations take the first of attackDamage, rangeAtkDamage or
        // damage.
        if(config is SpecialAttackConfiguration)
        {
            float atkDisplay = 0;
            for(int i = 0; i < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
            {
                if(objDef.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[i]))
                {
                    atkDisplay += float.Parse(objDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[i])) *
                                             float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[i]));
                }
            }
            atkText = atkDisplay.ToString();
        }
        else if (objDef.HasAttribute("attackDamage"))
        {
            atkText = objDef.GetAttributeValue("attackDamage");
        }
        else if (objDef.HasAttribute("rangeAtkDamage"))
        {
            atkText = objDef.GetAttributeValue("rangeAtkDamage");
        }
        else if (objDef.HasAttribute("damage"))
        {
            atkText = objDef.GetAttributeValue("damage");
        }
    }
    

    public override void ClickUpgrade()
    {
        base.ClickUpgrade();

        // Substring match on the key. currentLevel is read after base.ClickUpgrade, so any change
        // the base call makes to it is used here.
        if (def.Key.Contains("Hero"))
        {
            Hero hero = gameObject.transform.parent.GetComponentInChildren<Hero>();
            // Index currentLevel - 1 requires currentLevel to be at least 1.
            ObjectLevelDefinition objDef = (ObjectLevelDefinition)def.LevelArray[currentLevel - 1];
            hero.CharAnimation.initialSkinName = objDef.GetAttributeValue("skinName");
            Debug.Log("SkinName: " + objDef.GetAttributeValue("skinName"));
            // Initialize runs after initialSkinName is assigned, so reinitialization can use the
            // new skin name.
            hero.CharAnimation.Initialize();
        }
    }
    
}
